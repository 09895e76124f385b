namespace CoreShop.Model
{
    /// <summary>An add-on ordered with a line (detailId) of an open order.</summary>
    public class corecmsfoodorderingfeed
    {
        public long id { get; set; }
        public long orderId { get; set; }
        public long detailId { get; set; }
        public long feedId { get; set; }
        public string name { get; set; }
        public decimal price { get; set; }
        public decimal quantity { get; set; }
        public decimal amount { get; set; }
    }
}
