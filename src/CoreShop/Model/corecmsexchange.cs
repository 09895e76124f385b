namespace CoreShop.Model
{
    /// <summary>The sync record of a store: content holds its progress as JSON.</summary>
    public class corecmsexchange
    {
        public int storeId { get; set; }
        public string content { get; set; }
    }
}
