using CoreShop.Model.UI;

namespace CoreShop.Model
{
    /// <summary>The sync record of a store: content holds its progress as JSON.</summary>
    public partial class corecmsexchange
    {
        public int storeId { get; set; }
        public string content { get; set; }
        /// <summary>The last order pushed to this POS and its modifyTime.</summary>
        public long? foodOrderId { get; set; }
        public long? foodOrderTime { get; set; }

        // Not stored: the local progress (from content), the server's timestamps for the store
        // and for its corp, the result code of the last call (200 = token refused) and whether
        // every step of the pass went through.
        public PosExchangeModel timeStampPos { get; set; }
        public PosExchangeModel timeStampRmo { get; set; }
        public PosExchangeModel corpTimeStampRmo { get; set; }
        public int code { get; set; }
        public bool status { get; set; }
    }
}
