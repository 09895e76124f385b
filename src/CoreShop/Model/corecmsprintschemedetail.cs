namespace CoreShop.Model
{
    /// <summary>A bill type of a print scheme and the template it prints with.</summary>
    public class corecmsprintschemedetail
    {
        public long id { get; set; }
        public int printSchemeId { get; set; }
        public string printschemeName { get; set; }
        public int billtypeId { get; set; }
        public bool selectedFlag { get; set; }
        public long templateId { get; set; }
    }
}
