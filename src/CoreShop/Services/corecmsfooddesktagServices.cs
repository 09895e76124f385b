using System;
using System.Linq;
using CoreShop.Model;

namespace CoreShop.Services
{
    public class corecmsfooddesktagServices : BaseServices<corecmsfooddesktag>
    {
        /// <summary>Sets the table's state from its open orders: in use, how many orders and guests.</summary>
        public bool UpdateDeskTag(long deskId)
        {
            var orders = new corecmsfoodorderingmasterServices().QueryListByDeskId(deskId);
            var tag = GetById(deskId) ?? new corecmsfooddesktag { deskId = deskId };
            tag.status = orders.Count > 0 ? 1 : 0;
            tag.orderCount = orders.Count;
            tag.person = orders.Sum(p => p.person);
            tag.updateTime = DateTime.Now;
            return InsertOrUpdate(tag);
        }
    }
}
