namespace CoreShop.Model
{
    /// <summary>An add-on (加料) of a food; quantity is the ordered count, not stored.</summary>
    public class corecmsfoodfeed
    {
        public long id { get; set; }
        public string name { get; set; }
        public decimal price { get; set; }
        public int quantity { get; set; }
    }
}
