namespace CoreShop.Model
{
    /// <summary>A table; fullName (name with the shared-table number) is not stored.</summary>
    public class corecmsfooddesk
    {
        public long id { get; set; }
        public long categoryId { get; set; }
        public string name { get; set; }
        public int seats { get; set; }
        public string fullName { get; set; }
    }
}
