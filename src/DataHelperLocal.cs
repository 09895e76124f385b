/*
 * Data access for the local SQLite database, whose connection string GetConStr caches in
 * SysVar.sLocalCon on first use. The query helpers pass SQL to SQLiteHelper. On failure they
 * either show the error in a message box and return null or, in TryGetDataTable's case, fail
 * without notice. The execute helpers open their own connection and return an empty string on
 * success or the exception text on failure. SetArgs turns each @name in a statement into a
 * parameter filled from a Hashtable, and GetSelectParaSQL uses it to produce SQL text with the
 * values written in. SaveData writes DataTable changes back through a command builder; the DataSet
 * overload saves several tables in one transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace NorlaDor
{
    class DataHelperLocal
    {

        /// <summary>
        /// Only a call made while SysVar.sLocalCon is empty stores the default SQLite path. After
        /// that, whatever SysVar.sLocalCon holds is used, so setting it beforehand points every
        /// method here at another database.
        /// </summary>
        private static string GetConStr()
        {
            //SQLite 数据库
            
            String str = @"Data Source=data/VelleRa.db;Version=3;UseUTF16Encoding=True;";
            if (SysVar.sLocalCon == "")
            {
                SysVar.sLocalCon = str;
            }
            else {
                str = SysVar.sLocalCon;
            }
            
            return str;
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <param name="sSQL"></param>
        /// <returns></returns>
        public static DataTable GetDataTable(String sSQL)
        {
            try
            {
                // Only the first result table is returned. Any failure is shown to the user and
                // becomes null, so callers must check for null.
                return SQLiteHelper.ExecuteDataset(GetConStr(), CommandType.Text, sSQL).Tables[0];
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "错误");
                return null;
            }
        }

        /// <summary>
        /// DataTable 转为ArrayList
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ArrayList DataTable2ArrayList(DataTable data)
        {
            // data must not be null. Each row becomes a Hashtable keyed by column name, with
            // DBNull turned into null. A missing key also reads as null, so to the consumer an
            // absent column and a NULL value look the same.
            ArrayList array = new ArrayList();

            for (int i = 0; i < data.Rows.Count; i++)
            {
                DataRow dr = data.Rows[i];
                Hashtable table = new Hashtable();
                for (int j = 0; j < data.Columns.Count; j++)
                {
                    object val = dr[j];
                    if (val.GetType() == typeof(System.DBNull))
                    {
                        val = null;
                    }
                    table[data.Columns[j].ColumnName] = val;
                }
                array.Add(table);
            }
            return array;
        }

        public static DataTable TryGetDataTable(String sSQL)
        {
            try
            {
                // Uses the same query path as GetDataTable but shows no message box, for callers
                // that treat failure as an ordinary null result.
                return SQLiteHelper.ExecuteDataset(GetConStr(), CommandType.Text, sSQL).Tables[0];
            }
            catch
            {
                return null;
            }
        }

        public static DataSet GetDataSet(String sSQL)
        {
            try
            {
                // Unlike GetDataTable, this returns every result table of a multi-statement query.
                return SQLiteHelper.ExecuteDataset(GetConStr(), CommandType.Text, sSQL);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "错误");
                return null;
            }
        }


        /// <summary>
        /// A failing query still shows GetDataTable's message box before false is returned.
        /// </summary>
        public static bool CheckData(String sSQL)
        {
            DataTable dt = GetDataTable(sSQL);
            // A failed query gives null from GetDataTable, which counts as no data.
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 生成代入参数值后的SQL语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetSelectParaSQL(string sql, Hashtable args)
        {
            // The connection is needed only to build the command and is never opened. SetArgs
            // collects the parameters, which are then written into the SQL text. Example: "select
            // * from t where id=@id" with {"id": 5} gives "select * from t where id=5". Values are
            // inserted without quotes. A missing argument becomes DBNull, whose text is empty, so
            // its placeholder simply disappears. With null args the SQL comes back unchanged.
            SQLiteConnection cn = new SQLiteConnection(GetConStr());
            SQLiteCommand cmd = new SQLiteCommand(sql, cn);
            if (args != null) SetArgs(sql, args, cmd);

            return GetCommandText(cmd.CommandText,cmd.Parameters);
        }
        public static string GetSelectParaSQL(string sql, Hashtable args, List<String> exParameters)
        {
            SQLiteConnection cn = new SQLiteConnection(GetConStr());
            SQLiteCommand cmd = new SQLiteCommand(sql, cn);
            // Names listed in exParameters are not turned into parameters, so those placeholders
            // stay in the returned text as written.
            if (args != null) SetArgs(sql, args, cmd, exParameters);

            return GetCommandText(cmd.CommandText, cmd.Parameters); 
        }

        private static string GetCommandText(string commandtext, SQLiteParameterCollection parameters)
        {
            string para_value = "";
            foreach (SQLiteParameter para in parameters)
            {
                // Each placeholder is replaced by the value's ToString output, so dates and
                // decimals are formatted with the current culture.
                para_value = para.Value.ToString();
                commandtext = commandtext.Replace(para.ParameterName, para_value);
            }
            return commandtext;
        }

        /// <summary>
        /// 检查本地是否正常连接
        /// </summary>
        /// <returns></returns>
        public static bool CheckLocalConn()
        {
            try
            {
                // A trivial query checks that the database can be opened and queried. A failure at
                // either step is shown in a message box and gives false.
                string sql = "select 1 as FID";
                SQLiteConnection cn = new SQLiteConnection(GetConStr());
                SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                cmd.CommandTimeout = 0;
                try
                {
                    if (cn.State != ConnectionState.Open)
                        cn.Open();
                    cmd.ExecuteNonQuery();
                    cn.Close();
                    return true;
                }
                catch (Exception er)
                {
                    MessageBox.Show(er.Message);
                    return false;
                }
                finally
                {
                    cmd.Dispose();
                    cn.Dispose();
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
                return false;
            }
        }

        public static Object GetValue(String sSQL)
        {
            try
            {
                // Returns the first column of the first row, or null after showing the error.
                return SQLiteHelper.ExecuteScalar(GetConStr(), CommandType.Text, sSQL);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "错误");
                return null;
            }
        }


        /// <summary>
        /// 添加可设置为事务的方法
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="cmdText"></param>
        /// <param name="cmdParms"></param>
        private static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, string cmdText, SQLiteParameter[] cmdParms)
        {
            // The connection is opened only when it is not already open, so a caller's open
            // connection and transaction can be reused across commands.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            // The timeout is in seconds, so statements prepared here may run for up to ten
            // minutes.
            cmd.CommandTimeout = 600;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandType = CommandType.Text;
            if (cmdParms != null)
            {
                foreach (SQLiteParameter parameter in cmdParms)
                {
                    // Input parameters left at null are sent as DBNull, so the statement receives
                    // SQL NULL. Output-only parameters are left as they are.
                    if ((parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Input) &&
                        (parameter.Value == null))
                    {
                        parameter.Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(parameter);
                }
            }
        }
        /// <summary>
        /// 批量执行
        /// </summary>
        /// <param name="cmdList"></param>
        /// <returns></returns>
        public static int ExecuteSqlTran(List<CommandInfo> cmdList)
        {
            return 0;
        }


        /// <summary>
        /// 直接执行Sql语句
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string ExecuteSQL(string strSQL, SQLiteParameter[] parameters)
        {

            // Each call opens and disposes its own connection. An empty string means success;
            // otherwise the exception message is returned, including when a null parameters array
            // fails during AddRange.
            SQLiteConnection cn = new SQLiteConnection(GetConStr());
            SQLiteCommand cmd = new SQLiteCommand(strSQL, cn);
            cmd.CommandTimeout = 0;
            try
            {
                cn.Open();
                cmd.Parameters.AddRange(parameters);
                cmd.ExecuteNonQuery();
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                cn.Close();
                cmd.Dispose();
                cn.Dispose();
            }
        }

        /// <summary>
        /// 设置SQL参数方法
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <param name="cmd"></param>
        public static void SetArgs(string sql, Hashtable args, IDbCommand cmd)
        {
            // Every @ followed by word characters counts as a placeholder, including one inside a
            // string literal such as 'a@b'.
            MatchCollection mc = Regex.Matches(sql, @"@\w+");
            foreach (Match m in mc)
            {
                string arg = m.Value;
                // The name is looked up first with the @ and then without it, so a Hashtable key
                // of either "id" or "@id" fills @id. A missing key or a null value becomes DBNull.
                object val = args[arg];
                if (val == null)
                {
                    val = args[arg.Substring(1)];
                }
                if (val == null) val = System.DBNull.Value;

                // A placeholder that appears more than once gets a single parameter: in "a=@x or
                // b=@x" only the first @x is added. cmd must accept SQLiteParameter objects even
                // though it is typed as IDbCommand.
                if (!cmd.Parameters.Contains(arg))
                {
                    cmd.Parameters.Add(new SQLiteParameter(arg, val));
                }
            }
            // The command text is set to sql, replacing whatever the command held before.
            cmd.CommandText = sql;
        }

        /// <summary>
        /// 设置SQL参数方法
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <param name="cmd"></param>
        /// <param name="exParameters">排除多余参数</param>
        public static void SetArgs(string sql, Hashtable args, IDbCommand cmd, List<String> exParameters)
        {
            // Uses the same matching and lookup as the three-argument overload. args and
            // exParameters must not be null, and excluded names are compared with their @ prefix.
            MatchCollection mc = Regex.Matches(sql, @"@\w+");
            foreach (Match m in mc)
            {
                string arg = m.Value;
                object val = args[arg];
                if (val == null)
                {
                    val = args[arg.Substring(1)];
                }
                if (val == null) val = System.DBNull.Value;

                if (!cmd.Parameters.Contains(arg)&&!exParameters.Contains(arg))
                {
                    cmd.Parameters.Add(new SQLiteParameter(arg, val));
                }
            }
            cmd.CommandText = sql;
        }

        /// <summary>
        /// 执行不带参数语句
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public static string ExecuteSQL(string strSQL)
        {
            // Follows the same result rule as the parameterised overload: an empty string on
            // success, the exception text on failure.
            SQLiteConnection cn = new SQLiteConnection(GetConStr());
            SQLiteCommand cmd = new SQLiteCommand(strSQL, cn);
            cmd.CommandTimeout = 0;
            try
            {
                cn.Open();
                cmd.ExecuteNonQuery();
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                cn.Close();
                cmd.Dispose();
                cn.Dispose();
            }
        }

        /// <summary>
        /// 执行不带参数语句
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public static string GetTableFromExecuteSQL(string strSQL)
        {
            SQLiteConnection cn = new SQLiteConnection(GetConStr());
            SQLiteCommand cmd = new SQLiteCommand(strSQL, cn);
            cmd.CommandTimeout = 0;
            try
            {
                cn.Open();

                // Only success ("") or the error text is reported; no rows from the reader are
                // returned to the caller.
                SQLiteDataReader dr = cmd.ExecuteReader();
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                cn.Close();
                cmd.Dispose();
                cn.Dispose();
            }
        }

        public static string SaveData(DataTable dt, string sSQL)
        {
            try
            {
                SQLiteConnection cn = new SQLiteConnection(GetConStr());
                // The command builder derives INSERT, UPDATE and DELETE commands from sSQL, so
                // sSQL must select from a single table and include its primary key. Update then
                // applies each added, modified or deleted row of dt. Only a SQLiteException is
                // turned into a message; other exceptions reach the caller.
                SQLiteDataAdapter da = new SQLiteDataAdapter(sSQL, cn);
                SQLiteCommandBuilder bcUG = new SQLiteCommandBuilder(da);
                da.Update(dt);
                return "";
            }
            catch (SQLiteException e)
            {
                return e.Message;
            }
        }
        public static string SaveData(DataSet ds, Hashtable htParm)
        {
            String sSQL;
            int intTableCnt = 0;
            SQLiteConnection Conn = new SQLiteConnection(GetConStr());
            // The connection is opened outside the try, so a failure to open reaches the caller as
            // an exception instead of coming back as text.
            Conn.Open();
            SQLiteTransaction trans = Conn.BeginTransaction();
            try
            {
                // htParm must be keyed "1" to "n" with consecutive numbers, each holding a SELECT
                // whose DataTable in ds has the same name. Example: {"1": "select * from A", "2":
                // "select * from B"} saves ds.Tables["1"] and then ds.Tables["2"].
                intTableCnt = htParm.Count;

                for (int i = 1; i <= intTableCnt; i++)
                {
                    sSQL = htParm[i.ToString()].ToString();
                    DataTable dt = ds.Tables[i.ToString()];
                    SQLiteCommand cmd = new SQLiteCommand();

                    cmd.Connection = Conn;
                    // Every adapter command runs inside the one transaction, so a SQLiteException
                    // in any table rolls back the changes to all tables.
                    cmd.Transaction = trans;
                    cmd.CommandText = sSQL;
                    cmd.CommandTimeout = 0;
                    SQLiteDataAdapter da = new SQLiteDataAdapter();
                    da.SelectCommand = cmd;
                    SQLiteCommandBuilder bcUG = new SQLiteCommandBuilder(da);
                    da.Update(dt);
                }
                // The commit comes only after every table has been saved, and the finally block
                // closes the connection either way.
                trans.Commit();
                return "";
            }
            catch (SQLiteException e)
            {
                trans.Rollback();
                return e.Message;
            }
            finally
            {
                Conn.Close();
            }
        }
    }
}
