using System.Collections.Generic;
using System.Linq;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.UI;
using CoreShop.Services;
using Yitter.IdGenerator;

namespace CoreShop.PrintService
{
    // The tickets of the waiter app: each is queued as print tasks (corecmsprinttaskdetail), one
    // per line, for the print scheme in PrintBillModel.printerId; the print monitor page shows them.
    public partial class SignalPrintManager
    {
        /// <summary>Queues the kitchen tasks for the scheme.</summary>
        public bool SetPrintOrdering(List<corecmsprinttaskdetail> list, corecmsfoodorderingmaster master, PrintBillModel bill, ref string msg)
        {
            var tasks = new corecmsprinttaskdetailServices();
            long batchId = YitIdHelper.NextId();
            string name = tasks.NewTask(bill.printerId, (int)GlobalEnumVars.PrintbillType.Ordering, batchId, "", "", "", "", 0).printschemeName;
            list.ForEach(t => { t.batchId = batchId; t.printSchemeId = bill.printerId; t.printschemeName = name; });
            return tasks.InsertRange(list);
        }

        /// <summary>Queues the settlement bill of the settled order.</summary>
        public bool SetPrintSettlement(PrintBillModel bill, ref string msg)
        {
            var order = new corecmsfoodordermasterServices().GetById(bill.orderId);
            if (order == null)
            {
                msg = "订单不存在";
                return false;
            }
            var details = new corecmsfoodorderdetailServices().Query(p => p.orderId == bill.orderId);
            return Queue(bill.printerId, (int)GlobalEnumVars.PrintbillType.Settlement, order.deskName, order.orderNo, details.Select(d => (d.name, d.specName, d.quantity)));
        }

        /// <summary>The bill of billType for the open order, printed by the waiter's chosen scheme
        /// (corecmssystemappset) or else this POS's scheme.</summary>
        public PrintBillModel GetPrintBillModel(long orderId, int userId, int billType)
        {
            var set = new corecmssystemappsetService().GetById(userId);
            int scheme = set == null ? 0 : billType == (int)GlobalEnumVars.PrintbillType.Settlement ? set.settlementPrtId : billType == (int)GlobalEnumVars.PrintbillType.PrePayment ? set.prePayPrtId : set.orderingPrtId;
            return new PrintBillModel { orderId = orderId, userId = userId, billType = billType, printerId = scheme > 0 ? scheme : corecmsprinttaskdetailServices.CurrentScheme() };
        }

        /// <summary>Queues the pre-bill of the open order; 0 = queued, 1 = failed.</summary>
        public int SetPrintPrePayment(PrintBillModel bill, ref string msg)
        {
            var master = new corecmsfoodorderingmasterServices().GetById(bill.orderId);
            var lines = new corecmsfoodorderingServices().Query(p => p.orderId == bill.orderId && p.dataType != -1);
            if (master == null || lines.Count == 0)
            {
                msg = "订单不存在或没有点菜";
                return 1;
            }
            Queue(bill.printerId, (int)GlobalEnumVars.PrintbillType.PrePayment, corecmsprinttaskdetailServices.DeskName(master), master.orderNo, lines.Select(l => (l.name, l.specName, l.quantity)));
            msg = "打印成功";
            return 0;
        }

        internal static bool Queue(int schemeId, int billtypeId, string deskName, string orderNo, IEnumerable<(string name, string spec, decimal quantity)> lines)
        {
            var tasks = new corecmsprinttaskdetailServices();
            long batchId = YitIdHelper.NextId();
            var list = lines.Select(l => tasks.NewTask(schemeId, billtypeId, batchId, deskName, orderNo, l.name, l.spec, l.quantity)).ToList();
            return list.Count > 0 && tasks.InsertRange(list);
        }
    }
}
