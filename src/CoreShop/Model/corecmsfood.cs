namespace CoreShop.Model
{
    /// <summary>A food of the menu; a package (isPack) holds the foods of corecmsfoodpackdetail.</summary>
    public class corecmsfood
    {
        public long id { get; set; }
        public long foodTypeId { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        public decimal price { get; set; }
        public string unit { get; set; }
        public bool isPack { get; set; }
        public bool isDelete { get; set; }
    }
}
