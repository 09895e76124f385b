using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace CoreShop.Services
{
    /// <summary>The restaurant POS database: a SQLite file (data/CoreShop.db beside the program)
    /// whose tables come from the schema src/data/CoreShop.sql, built into the assembly.</summary>
    public static class CoreShopDb
    {
        private static readonly HashSet<string> ready = new HashSet<string>();

        public static string DbPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "CoreShop.db");

        /// <summary>An open connection; the file and any missing table are created on first use.</summary>
        public static SQLiteConnection Open()
        {
            string path = DbPath;
            var conn = new SQLiteConnection("Data Source=" + path);
            lock (ready)
            {
                if (!ready.Contains(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                    conn.Open();
                    using (var s = typeof(CoreShopDb).Assembly.GetManifestResourceStream("CoreShop.sql"))
                    using (var r = new StreamReader(s))
                    using (var cmd = new SQLiteCommand(r.ReadToEnd(), conn))
                        cmd.ExecuteNonQuery();
                    ready.Add(path);
                    return conn;
                }
            }
            conn.Open();
            return conn;
        }
    }
}
