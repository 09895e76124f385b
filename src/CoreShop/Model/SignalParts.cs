using System;
using System.Collections.Generic;

// Members of the settled-order, member and shift entities that the waiter app's handlers use.
namespace CoreShop.Model
{
    /// <summary>A settled or pushed order. takeOutStatus: 0 waiting, 1 accepted, 4 refund asked,
    /// 5 cancelled; sourceType 2 Meituan, 3 Eleme; detailList (not stored) holds the lines to print.</summary>
    public partial class corecmsfoodordermaster
    {
        public long orderId { get; set; }
        public string orderNo { get; set; }
        public int storeId { get; set; }
        public long deskId { get; set; }
        public string deskName { get; set; }
        public int person { get; set; }
        public long userId { get; set; }
        public int userPoint { get; set; }
        public int sysUserId { get; set; }
        public long classId { get; set; }
        public int sourceType { get; set; }
        public int status { get; set; }
        public int takeOutStatus { get; set; }
        public bool isUpload { get; set; }
        public bool? isPrint { get; set; }
        public decimal sumAllAmount { get; set; }
        public decimal sumReduceAmount { get; set; }
        public decimal sumRealAmount { get; set; }
        public decimal sumFeedAmount { get; set; }
        public decimal sumTaskAmount { get; set; }
        public decimal sumPresentAmount { get; set; }
        public decimal payAmount { get; set; }
        public long modifyTime { get; set; }
        public DateTime? createTime { get; set; }
        public List<corecmsfoodorderdetail> detailList { get; set; }
    }

    /// <summary>A line of a settled order (dataType as corecmsfoodordering).</summary>
    public partial class corecmsfoodorderdetail
    {
        public long id { get; set; }
        public long orderId { get; set; }
        public long foodId { get; set; }
        public long specId { get; set; }
        public string name { get; set; }
        public string specName { get; set; }
        public int itemType { get; set; }
        public int dataType { get; set; }
        public decimal sourcePrice { get; set; }
        public decimal realPrice { get; set; }
        public decimal quantity { get; set; }
        public decimal realAmount { get; set; }
        public decimal feedAmount { get; set; }
        public decimal taskAmount { get; set; }
        public decimal allAmount { get; set; }
        public string parcel { get; set; }
        public string remark { get; set; }
    }

    /// <summary>A payment of a settled order; paymentCode "balance" pays from the member's balance.</summary>
    public partial class corecmsfoodorderpayment
    {
        public long id { get; set; }
        public long orderId { get; set; }
        public string paymentCode { get; set; }
        public string paymentName { get; set; }
        public decimal amount { get; set; }
        public DateTime? createTime { get; set; }
    }

    /// <summary>A shift; classOff is set when it is over.</summary>
    public partial class corecmsfoodorderclass
    {
        public long id { get; set; }
        public bool? classOff { get; set; }
        public bool isUpload { get; set; }
    }

    /// <summary>A member; discountValue/discountType (not stored) come from the member's grade.</summary>
    public partial class corecmsuser
    {
        public long id { get; set; }
        public string nickName { get; set; }
        public string mobile { get; set; }
        public int grade { get; set; }
        public decimal balance { get; set; }
        public int point { get; set; }
        public decimal discountValue { get; set; }
        public int discountType { get; set; }
    }
}
