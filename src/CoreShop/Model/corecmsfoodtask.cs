namespace CoreShop.Model
{
    /// <summary>A task (口味/做法) that can be asked for a food.</summary>
    public class corecmsfoodtask
    {
        public long id { get; set; }
        public string name { get; set; }
        public decimal price { get; set; }
    }
}
