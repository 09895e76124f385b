namespace CoreShop.Model
{
    /// <summary>A spec (size) of a food with its own price.</summary>
    public class corecmsfoodspec
    {
        public long id { get; set; }
        public long foodId { get; set; }
        public string name { get; set; }
        public decimal price { get; set; }
        public bool isDelete { get; set; }
    }
}
