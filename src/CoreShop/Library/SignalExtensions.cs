using System;
using System.Collections.Generic;
using System.Linq;
using CoreShop.Model;

namespace CoreShop.Library
{
    public static class SignalExtensions
    {
        /// <summary>The hub's reply as a bool: "true" or "1".</summary>
        public static bool ConvertToBooten(this string value)
        {
            string s = (value ?? "").Trim().Trim('"');
            return bool.TryParse(s, out bool b) ? b : s == "1";
        }

        public static long ConvertToBtInt(this object value) => long.TryParse(Convert.ToString(value), out long l) ? l : 0;

        public static long ConvertToBigInt(this string value) => long.TryParse(value, out long l) ? l : 0;

        /// <summary>The shared-table number of the next order on a table holding these open orders.</summary>
        public static string GetDeskNumber(this List<corecmsfoodorderingmaster> orders) => (orders.Select(p => CommFunc.ConvertToInt32(p.number)).DefaultIfEmpty(0).Max() + 1).ToString();
    }
}
