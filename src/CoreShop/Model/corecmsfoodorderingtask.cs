namespace CoreShop.Model
{
    /// <summary>A task asked for a line (detailId) of an open order.</summary>
    public class corecmsfoodorderingtask
    {
        public long id { get; set; }
        public long orderId { get; set; }
        public long detailId { get; set; }
        public long taskId { get; set; }
        public string name { get; set; }
        public decimal price { get; set; }
        public decimal quantity { get; set; }
        public decimal amount { get; set; }
    }
}
