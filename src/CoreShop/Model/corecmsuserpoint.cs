using System;

namespace CoreShop.Model
{
    /// <summary>A change of a member's points (type 16: points of an order).</summary>
    public class corecmsuserpoint
    {
        public long id { get; set; }
        public long userId { get; set; }
        public long orderId { get; set; }
        public int type { get; set; }
        public int num { get; set; }
        public int balance { get; set; }
        public string remarks { get; set; }
        public DateTime? createTime { get; set; }
    }
}
