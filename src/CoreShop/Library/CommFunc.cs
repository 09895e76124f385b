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

        /// <summary>The table's name with its shared-table (拼台) number.</summary>
        public static string FormatDeskSpellNumber(string deskName, string number) => string.IsNullOrEmpty(number) ? deskName : deskName + "-" + number;

        /// <summary>The sound after a settlement (0 = none).</summary>
        public static void sound(int id)
        {
            if (id > 0) System.Media.SystemSounds.Beep.Play();
        }

        /// <summary>The sound of a takeout event: 0 new order, 1 refund asked, 2 cancelled.</summary>
        public static void PlaySound(int id) => System.Media.SystemSounds.Asterisk.Play();
    }
}
