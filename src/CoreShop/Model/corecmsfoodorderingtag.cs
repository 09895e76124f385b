namespace CoreShop.Model
{
    /// <summary>A remark (tag) on an open order.</summary>
    public class corecmsfoodorderingtag
    {
        public long id { get; set; }
        public long orderId { get; set; }
        public long tagId { get; set; }
        public string name { get; set; }
    }
}
