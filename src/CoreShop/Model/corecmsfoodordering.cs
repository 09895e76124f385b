/*
 * Holds one line of an open order as a table row; BaseServices maps its properties to columns by
 * name and keeps those the table lacks in memory only. The pre-bill reads an order's lines and
 * queues a print task for each one's name, specName and quantity.
 */
using System;
using System.Collections.Generic;

namespace CoreShop.Model
{
    /// <summary>A line of an open order. dataType: 1 normal, 0 gift, -1 refunded; callType: 0 normal, 1 await; itemType 5: a food of a package. feedList/taskList are not stored.</summary>
    public class corecmsfoodordering
    {
        public long id { get; set; }
        public long orderId { get; set; }
        public long batchId { get; set; }
        public long sourceId { get; set; }
        public long foodId { get; set; }
        public long foodPackId { get; set; }
        public string foodPackName { get; set; }
        public long specId { get; set; }
        public string specName { get; set; }
        public string name { get; set; }
        public int itemType { get; set; }
        public int callType { get; set; }
        /// <summary>
        /// New lines start as normal (1) unless set; the pre-bill query skips lines whose dataType
        /// is -1, so refunded lines are not printed.
        /// </summary>
        public int dataType { get; set; } = 1;
        public decimal sourcePrice { get; set; }
        public decimal realPrice { get; set; }
        public decimal quantity { get; set; }
        public decimal realAmount { get; set; }
        public decimal feedAmount { get; set; }
        public decimal taskAmount { get; set; }
        public decimal allAmount { get; set; }
        public string parcel { get; set; }
        public bool isPrint { get; set; }
        public string remark { get; set; }
        public int sysUserId { get; set; }
        public DateTime? createTime { get; set; }
        public List<corecmsfoodorderingfeed> feedList { get; set; }
        public List<corecmsfoodorderingtask> taskList { get; set; }
    }
}
