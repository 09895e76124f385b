/*
 * Runs SQL text against a connection string, creating and disposing a connection per call.
 * ExecuteDataset leaves opening to SQLiteDataAdapter.Fill, which opens and closes the connection
 * itself. ExecuteScalar opens the connection explicitly.
 */
using System.Data;
using System.Data.SQLite;

namespace NorlaDor
{
    /// <summary>
    /// SQLite数据访问
    /// </summary>
    public static class SQLiteHelper
    {
        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText)
        {
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = new SQLiteCommand(commandText, conn))
            {
                cmd.CommandType = commandType;
                DataSet ds = new DataSet();
                new SQLiteDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText)
        {
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = new SQLiteCommand(commandText, conn))
            {
                cmd.CommandType = commandType;
                conn.Open();
                // Returns the first column of the first row, or null when the query yields no
                // rows.
                return cmd.ExecuteScalar();
            }
        }
    }
}
