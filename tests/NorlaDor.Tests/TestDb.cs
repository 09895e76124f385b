/*
 * Creates a new SQLite file from the shipped VelleRa.sql under a unique temp folder and points the
 * global SysVar.sLocalCon and mCurrentPath at it. Exec and Scalar then open a fresh connection per
 * call, so Create must run first. Because these settings are static and shared, the assembly
 * attribute turns off parallel test runs.
 */
using System;
using System.Data.SQLite;
using System.IO;
using NorlaDor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorlaDor.Tests
{
    /// <summary>
    /// A fresh local POS database made from the shipped schema and seed, used through SysVar.sLocalCon.
    /// </summary>
    public static class TestDb
    {
        public static string Create()
        {
            string dir = Path.Combine(Path.GetTempPath(), "norladb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "VelleRa.db");
            string sql = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "VelleRa.sql"));
            // Every later Exec, Scalar and program call that reads SysVar.sLocalCon uses this file
            // until the next Create.
            SysVar.sLocalCon = "Data Source=" + file + ";Version=3;";
            SysVar.mCurrentPath = dir;
            Exec(sql);
            return file;
        }

        public static void Exec(string sql)
        {
            using (SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon))
            {
                conn.Open();
                // The whole string is one command, so a script holding many statements runs in a
                // single call.
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) cmd.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql)
        {
            using (SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon))
            {
                conn.Open();
                // Returns the first column of the first row; SQLite integers come back as long.
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) return cmd.ExecuteScalar();
            }
        }
    }
}
