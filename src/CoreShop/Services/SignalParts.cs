/*
 * Copies an open order into the settled-order tables and stores orders pushed from elsewhere.
 * SaveOrderData first inserts the settled master under the open order's orderId. Only after that
 * insert succeeds does it write the detail lines, payments and member points. It then deletes the
 * open order's add-ons, tasks, tags, lines and master, and calls UpdateDeskTag for its table.
 * CreateFoodOrder replaces each pushed master's stored detail lines with the pushed lines that
 * carry the same orderId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.FromBody;
using CoreShop.Model.UI;

// Members of the settled-order, member and shift services that the waiter app's handlers use.
namespace CoreShop.Services
{
    public partial class corecmsfoodordermasterServices : BaseServices<corecmsfoodordermaster>
    {
        /// <summary>Settles the open order on the shift: saves it as a settled order (same orderId)
        /// with its lines and payments, gives the member its points, closes the open order and
        /// frees the table. created returns the settled order.</summary>
        public bool SaveOrderData(sysuser user, corecmsfoodorderingmaster m, List<corecmsfoodordering> lines, List<corecmsfoodorderingtag> tags,
            List<corecmsfoodorderpayment> payments, long classId, ref corecmsfoodordermaster created, decimal balance)
        {
            // A member is looked up only for a positive userId; with no member, userPoint is 0 and
            // SetPoint below writes nothing.
            var member = m.userId > 0 ? new corecmsuserServices().GetById(m.userId) : null;
            // payAmount is the sum of the given payments, not a field of the open order; userPoint
            // truncates the total, so sumAllAmount 128.60 gives 128 points.
            var order = new corecmsfoodordermaster
            {
                orderId = m.orderId, orderNo = m.orderNo, storeId = user?.storeId ?? m.storeId, deskId = m.deskId,
                deskName = corecmsprinttaskdetailServices.DeskName(m), person = m.person, userId = m.userId, sysUserId = m.sysUserId, classId = classId,
                sumAllAmount = m.sumAllAmount, sumReduceAmount = m.sumReduceAmount, sumRealAmount = m.sumRealAmount, sumFeedAmount = m.sumFeedAmount,
                sumTaskAmount = m.sumTaskAmount, sumPresentAmount = m.sumPresentAmount, payAmount = payments.Sum(p => p.amount),
                userPoint = member == null ? 0 : (int)m.sumAllAmount, modifyTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(), createTime = DateTime.Now
            };
            // A failed insert returns before any line, payment, point or deletion is written, so
            // the open order stays as it was.
            if (!Insert(order)) return false;
            new corecmsfoodorderdetailServices().InsertRange(lines.Select(l => new corecmsfoodorderdetail
            {
                orderId = l.orderId, foodId = l.foodId, specId = l.specId, name = l.name, specName = l.specName, itemType = l.itemType, dataType = l.dataType,
                sourcePrice = l.sourcePrice, realPrice = l.realPrice, quantity = l.quantity, realAmount = l.realAmount, feedAmount = l.feedAmount,
                taskAmount = l.taskAmount, allAmount = l.allAmount, parcel = l.parcel, remark = l.remark
            }).ToList());
            // Each payment is rebound to the settled order with id reset to 0 and a fresh
            // createTime; these are the caller's own objects, so the caller sees the changes too.
            payments.ForEach(p => { p.id = 0; p.orderId = order.orderId; p.createTime = DateTime.Now; });
            new corecmsfoodorderpaymentServices().InsertRange(payments);
            // Type 16 is the type written on the point log row; SetPoint gets the admin URL from
            // the system setup, or null when there is no setup.
            new corecmsuserpointServices().SetPoint(order, AppConstVars.systemsetup?.adminApiUrl, user, member, 16);

            // From here the open order is removed by its orderId: add-ons, tasks, tags and lines
            // first, then the master, and UpdateDeskTag is called for its table.
            long id = m.orderId;
            new corecmsfoodorderingfeedServices().Delete(p => p.orderId == id);
            new corecmsfoodorderingtaskServices().Delete(p => p.orderId == id);
            new corecmsfoodorderingtagServices().Delete(p => p.orderId == id);
            new corecmsfoodorderingServices().Delete(p => p.orderId == id);
            new corecmsfoodorderingmasterServices().DeleteById(id);
            new corecmsfooddesktagServices().UpdateDeskTag(m.deskId);
            created = order;
            return true;
        }

        /// <summary>Saves pushed orders with their lines (replacing earlier copies, keeping whether
        /// they were printed); status 0 = saved.</summary>
        public ResultModel CreateFoodOrder(OrderReqModel req)
        {
            var details = new corecmsfoodorderdetailServices();
            foreach (var m in req.orderMasterList)
            {
                long id = m.orderId;
                // A pushed master without isPrint takes the flag of the copy already stored; an
                // order not stored before keeps null.
                m.isPrint = m.isPrint ?? GetById(id)?.isPrint;
                // A failed save ends the loop: masters earlier in the list stay saved with their
                // lines, and later ones are not touched.
                if (!InsertOrUpdate(m)) return new ResultModel { status = 1, msg = "订单保存失败" };
                // Deleting before inserting leaves a resent order with exactly the pushed lines of
                // its orderId, or with none if the push carries none for it.
                details.Delete(p => p.orderId == id);
                details.InsertRange(req.orderDetailList.Where(p => p.orderId == id).ToList());
            }
            // data lists the orderIds of all pushed masters in their pushed order.
            return new ResultModel { status = 0, msg = "订单保存成功", data = req.orderMasterList.Select(p => p.orderId).ToList() };
        }

        /// <summary>Hands the order's lines to the bill printing.</summary>
        public void SetOrderDetailPrint(corecmsfoodordermaster order, List<corecmsfoodorderdetail> details) => order.detailList = details;
    }

    public partial class corecmsfoodorderdetailServices : BaseServices<corecmsfoodorderdetail> { }

    public partial class corecmsfoodorderpaymentServices : BaseServices<corecmsfoodorderpayment> { }

    public partial class corecmsfoodorderclassServices : BaseServices<corecmsfoodorderclass> { }

    public partial class corecmsuserServices : BaseServices<corecmsuser> { }
}
