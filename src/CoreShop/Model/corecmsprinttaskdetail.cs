using System;

namespace CoreShop.Model
{
    /// <summary>A print task: one line of a kitchen or bill ticket queued for a printer.</summary>
    public class corecmsprinttaskdetail
    {
        public long id { get; set; }
        public long batchId { get; set; }
        public int printSchemeId { get; set; }
        public string printschemeName { get; set; }
        public int billtypeId { get; set; }
        public int printStatus { get; set; }
        public string number { get; set; }
        public string name { get; set; }
        public string specName { get; set; }
        public string deskName { get; set; }
        public string orderNo { get; set; }
        public string orderNumber { get; set; }
        public DateTime createTime { get; set; }
        public DateTime? updataTime { get; set; }

        // Not stored: the grid's tick box and the display texts of printStatus and billtypeId.
        public int? Selected { get; set; }
        public string printStatusName { get; set; }
        public string billTypeName { get; set; }
    }
}
