namespace CoreShop.Model
{
    // data monitor: the gift part of a member's balance, as the admin back end reports it.
    public partial class corecmsuser
    {
        public decimal giftBalance { get; set; }
    }
}
