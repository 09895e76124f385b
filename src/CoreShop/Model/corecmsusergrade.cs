namespace CoreShop.Model
{
    /// <summary>A member grade: discountType 3 uses the grade prices, else discountValue is a percent.</summary>
    public class corecmsusergrade
    {
        public int id { get; set; }
        public string name { get; set; }
        public int discountType { get; set; }
        public decimal discountValue { get; set; }
    }
}
