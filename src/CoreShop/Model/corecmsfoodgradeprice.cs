namespace CoreShop.Model
{
    /// <summary>The member price of a spec (grades with discountType 3).</summary>
    public class corecmsfoodgradeprice
    {
        public long id { get; set; }
        public long specId { get; set; }
        public decimal price { get; set; }
        public bool isDelete { get; set; }
    }
}
