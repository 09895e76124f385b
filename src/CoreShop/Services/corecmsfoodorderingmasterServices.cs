using System;
using System.Collections.Generic;
using System.Linq;
using CoreShop.Model;
using Yitter.IdGenerator;

namespace CoreShop.Services
{
    /// <summary>The headers of open orders; an open order's row goes when it is settled or cancelled.</summary>
    public class corecmsfoodorderingmasterServices : BaseServices<corecmsfoodorderingmaster>
    {
        /// <summary>The open order on the table (orderId 0: any of them).</summary>
        public corecmsfoodorderingmaster QueryByDeskId(long deskId, long orderId) => Query(p => p.deskId == deskId && (orderId == 0 || p.orderId == orderId)).FirstOrDefault();

        public List<corecmsfoodorderingmaster> QueryListByDeskId(long deskId) => Query(p => p.deskId == deskId);

        public corecmsfoodorderingmaster QueryById(long orderId) => GetById(orderId);

        /// <summary>Opens an order on the table; null when it could not be saved.</summary>
        public corecmsfoodorderingmaster GreateOrderingMaster(int storeId, long deskId, int userId, int person, string number, int status, string orderNo, bool isSpell, long memberId = 0)
        {
            var m = new corecmsfoodorderingmaster
            {
                orderId = YitIdHelper.NextId(), storeId = storeId, deskId = deskId, sysUserId = userId, person = person, number = number,
                status = status, orderNo = orderNo, isSpell = isSpell, userId = memberId, createTime = DateTime.Now
            };
            return Insert(m) ? m : null;
        }

        /// <summary>Recalculates the totals from the lines not refunded (gifts count in sumRealAmount
        /// at their value and in sumPresentAmount), rounds them to decimals places and saves them.</summary>
        public corecmsfoodorderingmaster GetForUpdateOrderingMaster(long orderId, int decimals)
        {
            var m = GetById(orderId);
            if (m == null) return null;
            var lines = new corecmsfoodorderingServices().QueryByOrderId(orderId).Where(p => p.dataType != -1).ToList();
            Func<decimal, decimal> r = v => Math.Round(v, decimals);
            m.sumPresentAmount = r(lines.Where(p => p.dataType == 0).Sum(p => p.sourcePrice * p.quantity));
            m.sumRealAmount = r(lines.Sum(p => p.dataType == 0 ? p.sourcePrice * p.quantity : p.realAmount));
            m.sumFeedAmount = r(lines.Sum(p => p.feedAmount));
            m.sumTaskAmount = r(lines.Sum(p => p.taskAmount));
            m.sumReduceAmount = r(lines.Where(p => p.dataType != 0).Sum(p => p.sourcePrice * p.quantity - p.realAmount));
            m.sumAllAmount = m.sumRealAmount - m.sumPresentAmount + m.sumFeedAmount + m.sumTaskAmount;
            return Update(m) ? m : null;
        }
    }
}
