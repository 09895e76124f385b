namespace CoreShop.Model.FromBody.FPosUserPost
{
    /// <summary>A member's amounts as the admin back end holds them after an upload.</summary>
    public class GetPosUserPost
    {
        public long id { get; set; }
        public decimal balance { get; set; }
        public decimal giftBalance { get; set; }
        public int point { get; set; }
    }
}
