/*
 * Returns the detail lines that belong to any of the given order ids, filtered by the inherited
 * Query helper.
 */
using System.Collections.Generic;
using CoreShop.Model;

namespace CoreShop.Services
{
    public partial class corecmsfoodorderdetailServices : BaseServices<corecmsfoodorderdetail>
    {
        /// <summary>The lines of the orders with these ids.</summary>
        public List<corecmsfoodorderdetail> QueryUpdataDetail(List<long> orderIds, sysuser user)
        {
            // An empty id list matches no lines.
            return Query(p => orderIds.Contains(p.orderId));
        }
    }
}
