namespace CoreShop.Model
{
    /// <summary>A food category of the menu.</summary>
    public class corecmsfoodcategory
    {
        public long id { get; set; }
        public string name { get; set; }
        public int sort { get; set; }
    }
}
