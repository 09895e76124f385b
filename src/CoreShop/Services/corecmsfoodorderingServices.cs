/*
 * Manages the lines of open orders, keyed by orderId. dataType -1 marks a refunded line, 1 a
 * normal line and 0 a gift, which is how the header totals read it. Each method that changes a
 * price, quantity or add-on runs ProcessUtil.SumLine before saving the line. A refund then has
 * corecmsfoodorderingmasterServices.GetForUpdateOrderingMaster recompute the header. Kitchen
 * tickets are built with corecmsprinttaskdetailServices.NewTask or SavePrintTask, using the scheme
 * from CurrentScheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.FromBody;
using CoreShop.Model.UI;
using Newtonsoft.Json;
using Yitter.IdGenerator;

namespace CoreShop.Services
{
    /// <summary>The lines of open orders.</summary>
    public class corecmsfoodorderingServices : BaseServices<corecmsfoodordering>
    {
        /// <summary>
        /// Returns every line of the order, refunded ones included, so callers that total the order
        /// filter out dataType -1 themselves.
        /// </summary>
        public List<corecmsfoodordering> QueryByOrderId(long orderId) => Query(p => p.orderId == orderId);

        /// <summary>Binds the member to the open order and prices its normal lines for the member.</summary>
        public bool SetMemberData(long orderId, corecmsuser user)
        {
            var masters = new corecmsfoodorderingmasterServices();
            var master = masters.GetById(orderId);
            if (master == null) return false;
            master.userId = user.id;
            // The header is saved first, and if that fails no line is repriced.
            if (!masters.Update(master)) return false;
            var specIds = QueryByOrderId(orderId).Select(p => p.specId).ToList();
            // Loads the grade prices of every spec on the order in one query, leaving out deleted
            // rows, so the loop below only filters them in memory.
            var prices = Change<corecmsfoodgradeprice>().GetList(p => specIds.Contains(p.specId) && p.isDelete == false);
            // Only normal lines that are not itemType 5 are repriced. Gifts and refunded lines
            // keep their prices.
            foreach (var line in QueryByOrderId(orderId).Where(p => p.dataType == 1 && p.itemType != 5))
            {
                // The member price is computed from sourcePrice, not from the current realPrice.
                line.realPrice = ProcessUtil.MemberPrice(line.sourcePrice, prices.Where(p => p.specId == line.specId).ToList(), user);
                ProcessUtil.SumLine(line);
                Update(line);
            }
            return true;
        }

        /// <summary>Discounts a normal line from its source price and saves it.</summary>
        public bool UpdateDiscount(corecmsfoodordering line, DicountInfo info)
        {
            // Gifts and refunded lines return false without being saved.
            if (line.dataType != 1) return false;
            // Type 1 is a percentage of sourcePrice: 25 × 80 / 100 gives 20.00. Any other type
            // subtracts a flat amount: 25 − 30 gives −5, which is rounded to 2 places and then
            // clamped to 0.
            line.realPrice = Math.Max(0, Math.Round(info.type == 1 ? line.sourcePrice * info.value / 100 : line.sourcePrice - info.value, 2));
            line.remark = info.desc;
            ProcessUtil.SumLine(line);
            return Update(line);
        }

        /// <summary>Adds the tasks to the line (quantity each) and its task amount.</summary>
        public bool SaveOrderingTask(corecmsfoodordering line, List<corecmsfoodtask> tasks, int quantity)
        {
            // Builds one row per task, all with the same quantity, where amount = price ×
            // quantity. For example, 2 × 3 = 6.
            var rows = tasks.Select(t => new corecmsfoodorderingtask { orderId = line.orderId, detailId = line.id, taskId = t.id, name = t.name, price = t.price, quantity = quantity, amount = t.price * quantity }).ToList();
            // Adds to the existing taskAmount, so saving the same tasks twice counts them twice.
            line.taskAmount += rows.Sum(p => p.amount);
            ProcessUtil.SumLine(line);
            // The line is updated only if the rows were inserted, because && stops at the first
            // false.
            return new corecmsfoodorderingtaskServices().InsertRange(rows) && Update(line);
        }

        /// <summary>Adds the add-ons (their quantity) to the line and its add-on amount.</summary>
        public bool SaveOrderingFeed(corecmsfoodordering line, List<corecmsfoodfeed> feeds)
        {
            // Unlike tasks, each add-on row uses the add-on's own quantity.
            var rows = feeds.Select(f => new corecmsfoodorderingfeed { orderId = line.orderId, detailId = line.id, feedId = f.id, name = f.name, price = f.price, quantity = f.quantity, amount = f.price * f.quantity }).ToList();
            line.feedAmount += rows.Sum(p => p.amount);
            ProcessUtil.SumLine(line);
            return new corecmsfoodorderingfeedServices().InsertRange(rows) && Update(line);
        }

        /// <summary>Kitchen tasks for the order's lines not yet sent, which are marked sent; true when there are any.</summary>
        public bool SetOrderingCheck(corecmsfoodorderingmaster master, ref List<corecmsprinttaskdetail> list)
        {
            // Selects lines not yet sent to the kitchen, skipping refunded ones.
            var lines = Query(p => p.orderId == master.orderId && p.isPrint == false && p.dataType != -1);
            var tasks = new corecmsprinttaskdetailServices();
            string deskName = corecmsprinttaskdetailServices.DeskName(master);
            // The tasks are only handed back through list, not inserted here, and each one gets
            // batchId 0.
            list = lines.Select(l => tasks.NewTask(corecmsprinttaskdetailServices.CurrentScheme(), (int)GlobalEnumVars.PrintbillType.Ordering, 0, deskName, master.orderNo, l.name, l.specName, l.quantity)).ToList();
            var ids = lines.Select(p => p.id).ToList();
            // Marks the same lines as sent in one update, whether or not the caller later saves
            // the tasks.
            Update(a => new corecmsfoodordering { isPrint = true }, a => ids.Contains(a.id));
            return list.Count > 0;
        }

        /// <summary>Refunds the quantity (all when 0) of a line, queues the kitchen ticket and
        /// recalculates the order.</summary>
        public bool SetFoodRefund(FoodRefundReqModel req, ref string msg)
        {
            var line = GetById(req.id);
            if (line == null || line.dataType == -1)
            {
                msg = line == null ? "点菜明细不存在。" : "该菜品已退。";
                return false;
            }
            // Deep copy through a JSON round trip, so the refund row can be changed without
            // touching the original line.
            var refund = JsonConvert.DeserializeObject<corecmsfoodordering>(JsonConvert.SerializeObject(line));
            // Partial refund case. A line of 5 refunded by 2 keeps 3, and the copy gets id 0 and
            // quantity 2. The copy carries no add-on or task amount, because those stay with the
            // remaining line.
            if (req.quantity > 0 && req.quantity < line.quantity)
            {
                line.quantity -= req.quantity;
                ProcessUtil.SumLine(line);
                refund.id = 0;
                refund.quantity = req.quantity;
                refund.feedAmount = refund.taskAmount = 0;
                ProcessUtil.SumLine(refund);
                Update(line);
            }
            // For quantity 0, a negative quantity, or one at least the line's quantity, the copy
            // keeps the line's id, so the whole line itself becomes the refunded row.
            refund.dataType = -1;
            refund.remark = req.reason;
            if (!InsertOrUpdate(refund))
            {
                msg = "退菜保存失败。";
                return false;
            }
            var masters = new corecmsfoodorderingmasterServices();
            var master = masters.GetById(line.orderId);
            // The prefix is added after saving, so only the kitchen ticket shows it, not the
            // stored row.
            refund.name = "[退]" + refund.name;
            new corecmsprinttaskdetailServices().SavePrintTask(new List<corecmsfoodordering> { refund }, master, (int)GlobalEnumVars.PrintbillType.Ordering, YitIdHelper.NextId());
            // Recomputes the header without the refunded rows, rounding to the configured
            // decimals, or 2 when no setup is loaded.
            masters.GetForUpdateOrderingMaster(line.orderId, AppConstVars.systemsetup?.sumAmountDecimal ?? 2);
            msg = "退菜成功.";
            return true;
        }

        /// <summary>Kitchen refund tasks for the lines of a cancelled takeout order.</summary>
        public bool SetRtFoodPrintTask(List<corecmsfoodorderdetail> details)
        {
            if (details.Count == 0) return false;
            var tasks = new corecmsprinttaskdetailServices();
            // The order header is taken from the first detail. If it is not found, the table name
            // and order number are null.
            var order = new corecmsfoodordermasterServices().GetById(details[0].orderId);
            // All refund tasks share one batch id.
            long batchId = YitIdHelper.NextId();
            return tasks.InsertRange(details.Select(d => tasks.NewTask(corecmsprinttaskdetailServices.CurrentScheme(), (int)GlobalEnumVars.PrintbillType.Ordering, batchId, order?.deskName, order?.orderNo, "[退]" + d.name, d.specName, d.quantity)).ToList());
        }

        /// <summary>Print tasks of billtypeId for the order's lines of the batch.</summary>
        public bool SetOrderingToPrint(long batchId, long orderId, int billtypeId)
        {
            // Selects only this batch's lines. SavePrintTask returns false when there are none.
            var lines = Query(p => p.orderId == orderId && p.batchId == batchId);
            var master = new corecmsfoodorderingmasterServices().GetById(orderId);
            return new corecmsprinttaskdetailServices().SavePrintTask(lines, master, billtypeId, batchId);
        }
    }
}
