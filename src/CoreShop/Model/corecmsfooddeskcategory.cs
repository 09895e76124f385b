namespace CoreShop.Model
{
    /// <summary>A category (area) of tables.</summary>
    public class corecmsfooddeskcategory
    {
        public long id { get; set; }
        public string name { get; set; }
    }
}
