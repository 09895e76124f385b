namespace CoreShop.Model
{
    /// <summary>A common remark (tag) the waiter app offers, by type.</summary>
    public class corecmsfoodtag
    {
        public long id { get; set; }
        public int type { get; set; }
        public string name { get; set; }
    }
}
