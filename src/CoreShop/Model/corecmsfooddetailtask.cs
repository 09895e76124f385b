namespace CoreShop.Model
{
    /// <summary>Binds a task to a food.</summary>
    public class corecmsfooddetailtask
    {
        public long id { get; set; }
        public long foodId { get; set; }
        public long taskId { get; set; }
    }
}
