namespace CoreShop.Model
{
    /// <summary>A number series (prefix, last number of numberDate); row 7 holds the current shift (classId).</summary>
    public class corecmsnumberdetail
    {
        public int id { get; set; }
        public long classId { get; set; }
        public string prefix { get; set; }
        public int number { get; set; }
        public string numberDate { get; set; }
    }
}
