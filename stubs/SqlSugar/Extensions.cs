// Stand-in for the SqlSugar library's object conversion helpers, which no package registry serves.
using System;

namespace SqlSugar.Extensions
{
    public static class UtilExtensions
    {
        public static int ObjToInt(this object value) => value.ObjToInt(0);

        /// <summary>
        /// An enum value gives errorValue here, because its name fails int.TryParse, while
        /// SqlSugar's ObjToInt returns the enum's number.
        /// </summary>
        public static int ObjToInt(this object value, int errorValue)
        {
            if (value == null || value == DBNull.Value) return errorValue;
            return int.TryParse(value.ToString(), out int i) ? i : errorValue;
        }

        public static bool ObjToBool(this object value)
        {
            if (value == null || value == DBNull.Value) return false;
            string s = value.ToString().Trim();
            if (bool.TryParse(s, out bool b)) return b;
            return s == "1";
        }
    }
}
