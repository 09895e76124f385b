/*
 * Returns the payments of any of the given order ids through the inherited Query helper.
 */
using System.Collections.Generic;
using CoreShop.Model;

namespace CoreShop.Services
{
    public partial class corecmsfoodorderpaymentServices : BaseServices<corecmsfoodorderpayment>
    {
        /// <summary>The payments of the orders with these ids.</summary>
        public List<corecmsfoodorderpayment> QueryOrderpayments(List<long> orderIds, sysuser user)
        {
            // An empty id list matches no payments.
            return Query(p => orderIds.Contains(p.orderId));
        }
    }
}
