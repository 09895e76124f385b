/*
 * Holds the header of an open order on a table. The pre-bill looks it up with GetById on the
 * bill's orderId and prints its orderNo and a desk name built from it. It reads the lines whose
 * orderId is that same id, and fails when no header is found.
 */
using System;

namespace CoreShop.Model
{
    /// <summary>The header of an open order on a table; userId is the member, sysUserId the waiter.</summary>
    public class corecmsfoodorderingmaster
    {
        public long orderId { get; set; }
        public int storeId { get; set; }
        public long deskId { get; set; }
        public string number { get; set; }
        public int person { get; set; }
        public string orderNo { get; set; }
        public long userId { get; set; }
        public int sysUserId { get; set; }
        public int status { get; set; }
        public bool isSpell { get; set; }
        public decimal sumAllAmount { get; set; }
        public decimal sumReduceAmount { get; set; }
        public decimal sumRealAmount { get; set; }
        public decimal sumFeedAmount { get; set; }
        public decimal sumTaskAmount { get; set; }
        public decimal sumPresentAmount { get; set; }
        public DateTime? createTime { get; set; }
    }
}
