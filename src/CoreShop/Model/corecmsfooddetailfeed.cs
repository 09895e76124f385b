namespace CoreShop.Model
{
    /// <summary>Binds an add-on to a food.</summary>
    public class corecmsfooddetailfeed
    {
        public long id { get; set; }
        public long foodId { get; set; }
        public long feedId { get; set; }
    }
}
