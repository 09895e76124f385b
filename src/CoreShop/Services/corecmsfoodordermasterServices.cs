using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq.Expressions;
using CoreShop.Model;

namespace CoreShop.Services
{
    public partial class corecmsfoodordermasterServices : BaseServices<corecmsfoodordermaster>
    {
        /// <summary>The orders matching where, over each order (a) joined with its member (u),
        /// table (d), table area (c) and the system user who took it (su); user is the logged-in
        /// user the data is gathered for.</summary>
        public List<corecmsfoodordermaster> QueryUpdataMaster(sysuser user,
            Expression<Func<corecmsfoodordermaster, corecmsuser, corecmsfooddesk, corecmsfooddeskcategory, sysuser, bool>> where)
        {
            var ps = new List<SQLiteParameter>();
            string cond = new SqlExpression(where.Parameters, new[] { "a", "u", "d", "c", "su" }, ps).Where(where.Body);
            return Select($@"SELECT a.* FROM [{Table}] a
                LEFT JOIN corecmsuser u ON u.id = a.userId
                LEFT JOIN corecmsfooddesk d ON d.id = a.deskId
                LEFT JOIN corecmsfooddeskcategory c ON c.id = d.categoryId
                LEFT JOIN sysuser su ON su.id = a.sysUserId
                WHERE {cond} ORDER BY a.orderId", ps);
        }
    }
}
