using System;

namespace CoreShop.Model
{
    /// <summary>The state of a table: status 1 in use, 0 free.</summary>
    public class corecmsfooddesktag
    {
        public long deskId { get; set; }
        public int status { get; set; }
        public int orderCount { get; set; }
        public int person { get; set; }
        public DateTime? updateTime { get; set; }
    }
}
