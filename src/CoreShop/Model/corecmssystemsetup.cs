namespace CoreShop.Model
{
    /// <summary>The POS settings: sync periods (seconds) and the back-end addresses.</summary>
    public class corecmssystemsetup
    {
        public int downBaseTimes { get; set; }
        public int uploadTimes { get; set; }
        public string adminApiUrl { get; set; }
        public string corehubUrl { get; set; }
        // waiter app: the row key, decimals of order totals, the sound after a settlement
        public int id { get; set; }
        public int sumAmountDecimal { get; set; } = 2;
        public int orderPlaySound { get; set; }
    }
}
