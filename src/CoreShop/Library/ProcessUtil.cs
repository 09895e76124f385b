/*
 * Builds the lines of a food order and issues running numbers. AddDataRow checks the food and spec
 * and prices the main line through MemberPrice. It then expands a package into zero-priced
 * component lines, and NewRow fills and totals each line via SumLine. GetNumberPos reads a stored
 * per-series counter, bumps it and writes it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreShop.Model;
using CoreShop.Model.FromBody;
using CoreShop.Services;
using Yitter.IdGenerator;

namespace CoreShop.Library
{
    public static class ProcessUtil
    {
        /// <summary>The next number of series id (a corecmsnumberdetail row): prefix, date, and a
        /// count that starts again each day.</summary>
        public static string GetNumberPos(long id)
        {
            var s = new corecmsnumberdetailService();
            var row = s.GetById((int)id) ?? new corecmsnumberdetail { id = (int)id, prefix = "" };
            string today = DateTime.Now.ToString("yyMMdd");
            // The same stored date continues the count and any other date restarts at 1; a row at
            // 7 dated today gives 8.
            row.number = row.numberDate == today ? row.number + 1 : 1;
            row.numberDate = today;
            s.InsertOrUpdate(row);
            // D4 pads to four digits, so count 8 with prefix "" gives yyMMdd then 0008; counts
            // past 9999 just grow longer.
            return row.prefix + today + row.number.ToString("D4");
        }

        /// <summary>The member's price: the grade price for discountType 3, else discountValue percent.</summary>
        public static decimal MemberPrice(decimal price, List<corecmsfoodgradeprice> gradePrices, corecmsuser member)
        {
            if (member == null) return price;
            // Takes the first grade price given, or the list price when there is none.
            if (member.discountType == 3) return gradePrices?.FirstOrDefault()?.price ?? price;
            // Percent of the list price, rounded to cents: 38 at discountValue 88 gives 33.44; a
            // value of 0 or less keeps the price.
            return member.discountValue > 0 ? Math.Round(price * member.discountValue / 100, 2) : price;
        }

        public static void SumLine(corecmsfoodordering line)
        {
            line.realAmount = line.realPrice * line.quantity;
            line.allAmount = line.realAmount + line.feedAmount + line.taskAmount;
        }

        /// <summary>Adds the line of the item's food in the spec (0: none) at the member's price;
        /// a package adds its foods after it as itemType 5 lines of the same sourceId.</summary>
        public static bool AddDataRow(List<corecmsfoodordering> rows, OrderingItemModel item, long specId, int userId, corecmsuser member, ref string msg)
        {
            var foods = new BaseServices<corecmsfood>();
            var food = foods.GetById(item.foodId);
            var spec = specId > 0 ? new BaseServices<corecmsfoodspec>().GetById(specId) : null;
            // Nothing is added to rows before this check, so on failure the caller's list is
            // unchanged.
            if (food == null || food.isDelete || (specId > 0 && spec == null) || item.quantity <= 0)
            {
                msg = "下单失败,菜品不存在或数量有误";
                return false;
            }
            // One id shared by the main line and its package lines ties them together.
            long sourceId = YitIdHelper.NextId();
            decimal price = spec?.price ?? food.price;
            rows.Add(NewRow(item, food, spec, price, MemberPrice(price, item.gradePriceList, member), item.quantity, sourceId, userId));
            if (food.isPack)
                foreach (var d in new BaseServices<corecmsfoodpackdetail>().Query(p => p.foodId == food.id))
                {
                    var f = foods.GetById(d.detailFoodId);
                    if (f == null) continue;
                    // Component lines cost 0 and take the package quantity times the detail
                    // quantity: 2 packages holding 3 each give 6.
                    var row = NewRow(item, f, null, 0, 0, item.quantity * d.quantity, sourceId, userId);
                    row.itemType = 5;
                    row.foodPackId = food.id;
                    rows.Add(row);
                }
            return true;
        }

        private static corecmsfoodordering NewRow(OrderingItemModel item, corecmsfood food, corecmsfoodspec spec, decimal price, decimal realPrice, decimal quantity, long sourceId, int userId)
        {
            var row = new corecmsfoodordering
            {
                orderId = item.orderId, batchId = item.batchId, sourceId = sourceId, foodId = food.id, specId = spec?.id ?? 0, specName = spec?.name,
                name = food.name, quantity = quantity, sourcePrice = price, realPrice = realPrice, remark = item.remark, sysUserId = userId, createTime = DateTime.Now
            };
            // Totals are set here, so each new line leaves with amounts that match its price and
            // quantity.
            SumLine(row);
            return row;
        }
    }
}
