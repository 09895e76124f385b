namespace CoreShop.Model
{
    /// <summary>A food inside a package (foodId is the package).</summary>
    public class corecmsfoodpackdetail
    {
        public long id { get; set; }
        public long foodId { get; set; }
        public long detailFoodId { get; set; }
        public decimal quantity { get; set; }
    }
}
