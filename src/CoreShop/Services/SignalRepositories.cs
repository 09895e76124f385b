/*
 * Gives the waiter app's handlers one BaseServices repository per table, several with a one-line
 * query by orderId or type. The task and add-on lookups for a food go through its link rows
 * (corecmsfooddetailtask, corecmsfooddetailfeed) to collect ids, then read the rows with those
 * ids. The discount service reprices open-order lines in place. The point service raises a
 * member's points and writes a log row with the new total.
 */
using System.Collections.Generic;
using System.Linq;
using CoreShop.Library;
using CoreShop.Model;

// The plain repositories of the waiter app's handlers.
namespace CoreShop.Services
{
    public class corecmsfooddeskServices : BaseServices<corecmsfooddesk> { }

    public class corecmsfoodorderingfeedServices : BaseServices<corecmsfoodorderingfeed>
    {
        /// <summary>
        /// The add-on rows of one open order; the task and tag repositories below do the same for
        /// their tables.
        /// </summary>
        public List<corecmsfoodorderingfeed> QueryByOrderId(long orderId) => Query(p => p.orderId == orderId);
    }

    public class corecmsfoodorderingtaskServices : BaseServices<corecmsfoodorderingtask>
    {
        public List<corecmsfoodorderingtask> QueryByOrderId(long orderId) => Query(p => p.orderId == orderId);
    }

    public class corecmsfoodorderingtagServices : BaseServices<corecmsfoodorderingtag>
    {
        public List<corecmsfoodorderingtag> QueryByOrderId(long orderId) => Query(p => p.orderId == orderId);
    }

    public class corecmsfoodtagServices : BaseServices<corecmsfoodtag>
    {
        /// <summary>
        /// Runs the query at once and returns the tags whose type equals the argument.
        /// </summary>
        public List<corecmsfoodtag> QueryAsync(int type) => Query(p => p.type == type);
    }

    public class corecmsusergradeServices : BaseServices<corecmsusergrade> { }

    public class corecmssystemappsetService : BaseServices<corecmssystemappset> { }

    public class corecmsprintschemedetailServices : BaseServices<corecmsprintschemedetail> { }

    public class corecmsprintbilltemplateServices : BaseServices<corecmsprintbilltemplate> { }

    public class corecmsnumberdetailService : BaseServices<corecmsnumberdetail>
    {
        /// <summary>
        /// The int id is handed straight to GetById.
        /// </summary>
        public corecmsnumberdetail SelectDataById(int id) => GetById(id);
    }

    /// <summary>
    /// Adds nothing to corecmssystemsetupServices; it only offers it under this class name.
    /// </summary>
    public class corecmssystemsetupService : corecmssystemsetupServices { }

    public class corecmsfoodtaskServices : BaseServices<corecmsfoodtask>
    {
        /// <summary>The tasks bound to the food (categoryId and storeId are not used: one store, no task categories).</summary>
        public List<corecmsfoodtask> QueryFromOrdering(int categoryId, long foodId, int storeId)
        {
            // Two steps: the food's link rows give the task ids (links to tasks 4 and 9 give [4,
            // 9]), then the tasks with those ids are read. A food with no links matches no task.
            var ids = Change<corecmsfooddetailtask>().GetList(p => p.foodId == foodId).Select(p => p.taskId).ToList();
            return Query(p => ids.Contains(p.id));
        }

        public List<corecmsfoodtask> QueryForSelected(List<long> ids) => Query(p => ids.Contains(p.id));
    }

    public class corecmsfoodfeedServices : BaseServices<corecmsfoodfeed>
    {
        /// <summary>The add-ons bound to the food (categoryId and storeId are not used).</summary>
        public List<corecmsfoodfeed> QueryFromOrdering(int categoryId, long foodId, int storeId)
        {
            // Same two steps as the task lookup, through the add-on link rows and feedId.
            var ids = Change<corecmsfooddetailfeed>().GetList(p => p.foodId == foodId).Select(p => p.feedId).ToList();
            return Query(p => ids.Contains(p.id));
        }

        public List<corecmsfoodfeed> QueryForSelected(List<long> ids) => Query(p => ids.Contains(p.id));
    }

    public class corecmsdiscountrulesServices : BaseServices<corecmsdiscountrules>
    {
        /// <summary>Gives the order's normal lines the special price of their food where it is lower.</summary>
        public bool SetOrderingDiscount(long orderId)
        {
            // Enabled rules are read once and then searched in memory for every line.
            var rules = Query(p => p.isEnable);
            var lines = new corecmsfoodorderingServices();
            // Only lines with dataType 1 and an itemType other than 5 are repriced.
            foreach (var line in lines.QueryByOrderId(orderId).Where(p => p.dataType == 1 && p.itemType != 5))
            {
                // The first rule for the food that is cheaper than the line's current price wins,
                // so realPrice 30 with a rule at 25 gives 25. A second run leaves a line already
                // at 25 unchanged, because 25 is not below 25.
                var rule = rules.FirstOrDefault(r => r.foodId == line.foodId && r.price < line.realPrice);
                if (rule == null) continue;
                line.realPrice = rule.price;
                // SumLine recomputes the line's amounts from the new price before Update writes
                // the line.
                ProcessUtil.SumLine(line);
                lines.Update(line);
            }
            // Returns true whether or not any line changed.
            return true;
        }
    }

    public class corecmsuserpointServices : BaseServices<corecmsuserpoint>
    {
        /// <summary>Adds the order's points to the member and logs them with the type.</summary>
        public bool SetPoint(corecmsfoodordermaster order, string adminApiUrl, sysuser user, corecmsuser member, int type)
        {
            // With no member or no positive points, nothing is written and the result is false.
            if (member == null || order.userPoint <= 0) return false;
            // The in-memory member is raised and only its point column is updated. With 500 points
            // and 128 earned, both the member and the log row's balance hold 628.
            member.point += order.userPoint;
            new corecmsuserServices().Update(a => new corecmsuser { point = member.point }, a => a.id == member.id);
            return Insert(new corecmsuserpoint { userId = member.id, orderId = order.orderId, type = type, num = order.userPoint, balance = member.point, remarks = "订单积分", createTime = System.DateTime.Now });
        }
    }
}
