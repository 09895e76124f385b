namespace CoreShop.Model
{
    /// <summary>A waiter's chosen print schemes for ordering, pre-bills and settlement bills.</summary>
    public class corecmssystemappset
    {
        public int sysUserId { get; set; }
        public int orderingPrtId { get; set; }
        public int prePayPrtId { get; set; }
        public int settlementPrtId { get; set; }
    }
}
