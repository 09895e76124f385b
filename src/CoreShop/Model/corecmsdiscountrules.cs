namespace CoreShop.Model
{
    /// <summary>A special price of a food.</summary>
    public class corecmsdiscountrules
    {
        public long id { get; set; }
        public long foodId { get; set; }
        public decimal price { get; set; }
        public bool isEnable { get; set; }
    }
}
