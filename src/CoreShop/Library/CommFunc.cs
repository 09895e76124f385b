using System;

namespace CoreShop.Library
{
    public static class CommFunc
    {
        /// <summary>The value as an int; 0 for null or anything that is not a whole number.</summary>
        public static int ConvertToInt32(object value)
        {
            if (value == null || value == DBNull.Value) return 0;
            if (value is bool b) return b ? 1 : 0;
            return int.TryParse(Convert.ToString(value).Trim(), out int i) ? i : 0;
        }
    }
}
