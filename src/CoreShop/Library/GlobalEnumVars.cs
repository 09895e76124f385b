using System.ComponentModel;

namespace CoreShop.Library
{
    /// <summary>Enums of the restaurant POS; each [Description] is the text shown for the value.</summary>
    public class GlobalEnumVars
    {
        /// <summary>State of a kitchen/bill print task (corecmsprinttaskdetail.printStatus).</summary>
        public enum PrintStatus
        {
            [Description("等待打印")] WaitingforPrinting = 0,
            [Description("打印成功")] Printed = 1,
            [Description("打印失败")] Failedtoprint = 2,
        }

        /// <summary>Kind of ticket a print task belongs to (corecmsprinttaskdetail.billtypeId).</summary>
        public enum PrintbillType
        {
            [Description("结算单")] Settlement = 1,
            [Description("预结单")] PrePayment = 2,
            [Description("点菜单")] Ordering = 3,
            [Description("催菜单")] Urge = 6,
            [Description("等叫单")] Await = 7,
            [Description("外卖结算单")] TakeoutSettlement = 15,
            [Description("外卖取消单")] TakeoutCancel = 16,
        }
    }
}
