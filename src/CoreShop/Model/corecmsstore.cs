namespace CoreShop.Model
{
    /// <summary>The store this POS belongs to.</summary>
    public class corecmsstore
    {
        public int id { get; set; }
        public bool syncFlag { get; set; }
        public string syncUrl { get; set; }
    }
}
