namespace CoreShop.Model
{
    /// <summary>The store this POS belongs to.</summary>
    public partial class corecmsstore
    {
        public int id { get; set; }
        public string storeName { get; set; }
        public int corpId { get; set; }
        /// <summary>Whether uploaded orders are forwarded to the platform at syncUrl.</summary>
        public bool syncFlag { get; set; }
        public string syncUrl { get; set; }
    }
}
