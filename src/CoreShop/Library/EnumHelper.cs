using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using CoreShop.Model;

namespace CoreShop.Library
{
    public static class EnumHelper
    {
        /// <summary>One entry per member of enum T: its int value and its [Description] (else its name).</summary>
        public static List<EnumEntity> EnumToList<T>()
        {
            var list = new List<EnumEntity>();
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
                list.Add(new EnumEntity { value = Convert.ToInt32(field.GetValue(null)), description = Describe(field) });
            return list;
        }

        /// <summary>The [Description] of the member of enum T with that value; "" when there is none.</summary>
        public static string GetDescByValue<T>(int value)
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (Convert.ToInt32(field.GetValue(null)) == value)
                    return Describe(field);
            return "";
        }

        private static string Describe(FieldInfo field)
        {
            var attr = field.GetCustomAttribute<DescriptionAttribute>();
            return attr != null ? attr.Description : field.Name;
        }
    }
}
