using System.Collections.Generic;

// The data of the waiter app's messages, by the codes that send them.
namespace CoreShop.Model.FromBody
{
    /// <summary>107: foods of a category (0 = all) whose name holds name.</summary>
    public class FoodReqModel
    {
        public long foodTypeId { get; set; }
        public string name { get; set; }
    }

    /// <summary>An open order, its table and one of its lines (id).</summary>
    public class OrderingReqModel
    {
        public long orderId { get; set; }
        public long deskId { get; set; }
        public long id { get; set; }
    }

    /// <summary>An id with its name (111: a food; its tasks).</summary>
    public class DatabaseModel
    {
        public long id { get; set; }
        public string name { get; set; }
    }

    /// <summary>An add-on's id and name.</summary>
    public class FeedReqModel
    {
        public long id { get; set; }
        public string name { get; set; }
    }

    /// <summary>128: tables in use of a category (0 = all); type 1 = only shared tables; id = one table (0 = all).</summary>
    public class DeskTypeModel
    {
        public long categoryId { get; set; }
        public int type { get; set; }
        public long id { get; set; }
    }

    /// <summary>122: the member to bind to an open order.</summary>
    public class OrderingMemberModel
    {
        public long memberId { get; set; }
        public long orderId { get; set; }
    }

    /// <summary>129: the type of the tags asked for.</summary>
    public class DataTypeModel
    {
        public int type { get; set; }
    }

    /// <summary>101: a waiter's login.</summary>
    public class UserRequestModel
    {
        public string userName { get; set; }
        public string password { get; set; }
    }

    /// <summary>103, 139, 141: the table, guests and member of the order to open.</summary>
    public class DeskOpenRequestModel
    {
        public long deskId { get; set; }
        public int person { get; set; }
        public long memberId { get; set; }
    }

    /// <summary>142: the new number of guests.</summary>
    public class OrderPerson
    {
        public long orderId { get; set; }
        public int person { get; set; }
    }

    /// <summary>199: settle an open order; payStatus 0 = take the payment now.</summary>
    public class SettlementReqModel
    {
        public long orderId { get; set; }
        public List<corecmsfoodorderpayment> payment { get; set; }
        public int payStatus { get; set; }
        public decimal orderAmount { get; set; }
        public decimal balance { get; set; }
    }

    /// <summary>138: discount one line (id) or the whole order (id 0); type 1 = percent, 2 = amount off.</summary>
    public class DiscountReqModel
    {
        public long id { get; set; }
        public long orderId { get; set; }
        public int type { get; set; }
        public double value { get; set; }
        public string desc { get; set; }
    }

    /// <summary>112: refund quantity (0 = all) of a line.</summary>
    public class FoodRefundReqModel
    {
        public long id { get; set; }
        public decimal quantity { get; set; }
        public string reason { get; set; }
    }

    /// <summary>108: foods to add to an open order.</summary>
    public class OrderingModel
    {
        public long orderId { get; set; }
        public long deskId { get; set; }
        public corecmsuser orderMember { get; set; }
        public List<OrderingItemModel> items { get; set; }
    }

    /// <summary>A food of a 108 message; specIds, taskIds and feedIds are JSON arrays of ids.</summary>
    public class OrderingItemModel
    {
        public long foodId { get; set; }
        public decimal quantity { get; set; }
        public object specIds { get; set; }
        public object taskIds { get; set; }
        public object feedIds { get; set; }
        public string remark { get; set; }
        public long orderId { get; set; }
        public long batchId { get; set; }
        public List<corecmsfoodgradeprice> gradePriceList { get; set; }
    }

    /// <summary>131: orders pushed from another terminal or platform.</summary>
    public class OrderReqModel
    {
        public List<corecmsfoodordermaster> orderMasterList { get; set; }
        public List<corecmsfoodorderdetail> orderDetailList { get; set; }
    }
}
