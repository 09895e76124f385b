// Stand-in for the cloud ERP web service's operations (not the real service): answers the calls of the
// data console from its own SQLite database <data>/cloud.db, made from cloud.sql on first start.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NorlaDor;

namespace CloudServer
{
    class CloudService
    {
        // GetPosBaseInfoEx: data-table queries per FDatatype (the status table follows them)
        static readonly Dictionary<int, string[]> Types = new Dictionary<int, string[]>
        {
            { 1, new[] { "SELECT * FROM t_Goods WHERE FModifyTime > @FLastTime" } },
            { 2, new[] { "SELECT * FROM t_GoodsClass WHERE FModifyTime > @FLastTime" } },
            { 3, new[] { "SELECT * FROM t_User WHERE FModifyTime > @FLastTime" } },
            { 4, new[] { "SELECT * FROM t_UserRight WHERE FModifyTime > @FLastTime" } },
            { 5, new[] { "SELECT * FROM t_Stock WHERE FModifyTime > @FLastTime" } },
            { 6, new[] { "SELECT * FROM t_Employee WHERE FModifyTime > @FLastTime" } },
            { 7, new[] { "SELECT * FROM t_AdjPriceDetail WHERE FModifyTime > @FLastTime" } },
            { 8, new[] { "SELECT * FROM t_AdjPointDetail WHERE FModifyTime > @FLastTime" } },
            { 9, new[] { "SELECT * FROM t_SalesPromotion WHERE FModifyTime > @FLastTime" } },
            { 10, new[] { "SELECT * FROM t_MemberDepositGive WHERE FModifyTime > @FLastTime" } },
            { 11, new[] { "SELECT * FROM t_GoodsBrand WHERE FModifyTime > @FLastTime" } },
            { 12, new[] { "SELECT * FROM t_ShareMember WHERE FModifyTime > @FLastTime",
                          "SELECT * FROM t_ShareGoodsCorp WHERE FModifyTime > @FLastTime",
                          "SELECT * FROM t_ShareGoods WHERE FModifyTime > @FLastTime" } },
            { 13, new[] { "SELECT * FROM t_MemberTimeGive WHERE FModifyTime > @FLastTime" } },
            { 14, new[] { "SELECT * FROM t_MemberTime WHERE FModifyTime > @FLastTime" } },
            { 15, new[] { "SELECT * FROM t_MemberTimeGoods WHERE FModifyTime > @FLastTime" } },
            { 16, new[] { "SELECT * FROM t_GoodsGroup WHERE FModifyTime > @FLastTime" } },
            { 17, new[] { "SELECT * FROM t_MemberGroup WHERE FModifyTime > @FLastTime" } },
            { 18, new[] { "SELECT FItemID, FGoodImg AS FProImage, FModifyTime FROM t_Goods WHERE FModifyTime > @FLastTime AND ifnull(FGoodImg,'') <> ''" } },
            { 19, new[] { "SELECT * FROM t_SystemPara" } },
            { 24, new[] { "SELECT * FROM t_RemoteDispose WHERE FItemID > @FLastID" } },
        };
        static readonly HashSet<int> Paged = new HashSet<int> { 1, 7, 8, 9 };

        readonly string dataDir;
        readonly string conStr;

        public CloudService(string dir)
        {
            dataDir = dir;
            Directory.CreateDirectory(dir);
            string db = Path.Combine(dir, "cloud.db");
            bool fresh = !File.Exists(db);
            conStr = "Data Source=" + db;
            if (!fresh) return;
            AdminSql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cloud.sql")));
            // every table with FModifyTime is stamped from t_Version on insert and on update
            using (SQLiteConnection c = Open())
            {
                foreach (DataRow t in Query(c, "SELECT m.name FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' AND p.name = 'FModifyTime'").Rows)
                {
                    string n = (string)t[0];
                    string stamp = " BEGIN UPDATE t_Version SET FValue = FValue + 1; UPDATE " + n
                        + " SET FModifyTime = (SELECT FValue FROM t_Version) WHERE rowid = NEW.rowid; END;";
                    Exec(c, "CREATE TRIGGER tv_" + n + "_i AFTER INSERT ON " + n + stamp
                        + "CREATE TRIGGER tv_" + n + "_u AFTER UPDATE ON " + n + " WHEN NEW.FModifyTime = OLD.FModifyTime" + stamp
                        + "UPDATE " + n + " SET FModifyTime = FModifyTime;");
                }
            }
        }

        public object Call(string op, Dictionary<string, string> args)
        {
            switch (op)
            {
                case "GetPosBaseInfoEx": return Zip(GetPosBaseInfoEx(Unzip(args["zipDs"])));
                case "GetPosDataSet": return Zip(GetPosDataSet(args["xml"]));
                case "GetPosBaseInfoEx_MemberAmt": return Zip(GetMemberAmt(Unzip(args["zipDs"])));
                case "SetPOSClassData": return Zip(SetPOSClassData(Unzip(args["zipDs"])));
                case "SetPOSBillData": return SetPOSBillData(Unzip(args["zipDs"]));
                case "GetUpPosDataOff": return Zip(GetUpPosDataOff(Unzip(args["zipDs"])));
                case "SetPOSClassOffWord": return Zip(SetPOSClassOffWord(Unzip(args["zipDs"])));
                case "GetTimeDetail": return Zip(GetTimeDetail(Unzip(args["zipDs"])));
                case "SetBatchDepositeOrder": return SetBatchDepositeOrder(Unzip(args["zipDs"]));
                case "GetDepositeOff": return Zip(GetDepositeOff(Unzip(args["zipDs"])));
                case "DepositeRefund": return Zip(DepositeRefund(Unzip(args["zipDs"])));
                case "SetGoodsImgFile": return SetGoodsImgFile(Convert.FromBase64String(args["fileBytes"]), args["json"]);
                case "SetGoodImg": return SetGoodImg(Unzip(args["zipDs"]));
                case "GetGoodImgList":
                    return Zip(GetGoodImgList(int.Parse(args["corpId"]), long.Parse(args["lastTime"]), int.Parse(args["pageIndex"])));
            }
            throw new InvalidOperationException("unknown operation " + op);
        }

        #region master data
        DataSet GetPosBaseInfoEx(DataSet req)
        {
            DataRow q = req.Tables[0].Rows[0];
            int type = ToInt(q["FDatatype"]);
            int page = ToInt(q["FPageIndex"]);
            long lastTime = ToLong(q["FLastTime"]);
            string[] sqls;
            if (!Types.TryGetValue(type, out sqls)) throw new InvalidOperationException("unknown FDatatype " + type);
            bool paged = Paged.Contains(type);
            int size = ToInt(Para("PageSize"));
            string order = type == 24 ? " ORDER BY FItemID" : " ORDER BY FModifyTime";

            DataSet ds = new DataSet();
            long maxTime = lastTime, count = 0;
            using (SQLiteConnection c = Open())
            {
                foreach (string sql in sqls)
                {
                    DataRow agg = Query(c, "SELECT COUNT(*), MAX(FModifyTime) FROM (" + sql + ")", "@FLastTime", lastTime, "@FLastID", q["FLastID"]).Rows[0];
                    count = Math.Max(count, ToLong(agg[0]));
                    maxTime = Math.Max(maxTime, ToLong(agg[1]));
                    string data = "SELECT * FROM (" + sql + ")" + order + (paged ? " LIMIT @n OFFSET @o" : "");
                    Add(ds, Query(c, data, "@FLastTime", lastTime, "@FLastID", q["FLastID"], "@n", size, "@o", page * size));
                }
            }
            DataTable st = Add(ds, new DataTable());
            st.Columns.Add("FLastTime", typeof(long));
            st.Columns.Add("FPageCount", typeof(int));
            st.Rows.Add(maxTime, paged ? Math.Max(1, (int)((count + size - 1) / size)) : 1);
            return ds;
        }

        DataSet GetMemberAmt(DataSet req)
        {
            long timeTotalSince = long.MaxValue, amountSince = long.MaxValue;
            foreach (DataRow r in req.Tables[0].Rows)
            {
                if (ToInt(r["FDatatype"]) == 26) timeTotalSince = ToLong(r["FLastTime"]);
                if (ToInt(r["FDatatype"]) == 29) amountSince = ToLong(r["FLastTime"]);
            }
            DataSet ds = new DataSet();
            using (SQLiteConnection c = Open())
            {
                AddWithStatus(ds, Query(c, "SELECT * FROM t_MemberTimeTotal WHERE FModifyTime > @t ORDER BY FModifyTime", "@t", timeTotalSince), timeTotalSince);
                AddWithStatus(ds, Query(c, "SELECT * FROM t_MemberAmount WHERE FModifyTime > @t ORDER BY FModifyTime", "@t", amountSince), amountSince);
            }
            return ds;
        }

        static void AddWithStatus(DataSet ds, DataTable data, long lastTime)
        {
            Add(ds, data);
            DataTable st = Add(ds, new DataTable());
            st.Columns.Add("FLastTime", typeof(long));
            long max = lastTime == long.MaxValue ? 0 : lastTime;
            foreach (DataRow r in data.Rows) max = Math.Max(max, ToLong(r["FModifyTime"]));
            st.Rows.Add(max);
        }

        // the command as SysWcfService.GetPosEncodeSQL built it, run on the server's own data
        DataSet GetPosDataSet(string xml)
        {
            Match m = Regex.Match(Decrypt(xml), "\"FCommand\":\"([^\"]*)\"");
            if (!m.Success) throw new InvalidOperationException("no FCommand");
            string cmd = Decrypt(m.Groups[1].Value);
            string sql = Decrypt(cmd.Substring(0, cmd.Length - 6));
            DataSet ds = new DataSet();
            using (SQLiteConnection c = Open())
                foreach (DataTable t in Batch(c, ToSqlite(sql))) Add(ds, t);
            return ds;
        }

        static string Decrypt(string text)
        {
            return Encoding.UTF8.GetString(Aes.Simple(false, Convert.FromBase64String(text), KSSecurity.Security.Password));
        }

        // SQL Server text to SQLite: no "dbo." and a ';' before each top-level SELECT that starts a new statement
        static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
            StringBuilder sb = new StringBuilder();
            int depth = 0;
            string first = null, prev = null;
            foreach (Match w in Regex.Matches(sql, @"'(?:[^']|'')*'|\w+|\s+|."))
            {
                string t = w.Value, u = t.ToUpperInvariant();
                if (t == "(") depth++;
                else if (t == ")") depth--;
                else if (t == ";" && depth == 0) first = null;
                else if (depth == 0 && (char.IsLetter(t[0]) || t[0] == '_'))
                {
                    if (u == "SELECT" && first == "SELECT" && prev != "UNION" && prev != "ALL" && prev != "EXCEPT" && prev != "INTERSECT")
                    {
                        sb.Append(';');
                        first = null;
                    }
                    if (first == null) first = u;
                    prev = u;
                }
                sb.Append(t);
            }
            return sb.ToString();
        }
        #endregion

        #region uploads
        DataSet SetPOSClassData(DataSet req)
        {
            DataTable reply = Reply("KInterID", "FSubs_InterID");
            using (SQLiteConnection c = Open())
                foreach (DataRow r in req.Tables[0].Rows)
                {
                    object id = Uploaded(c, "t_PosClass", r);
                    reply.Rows.Add(id ?? Insert(c, "t_PosClass", r, "FSubs_InterID", r["KInterID"]), r["KInterID"]);
                }
            return Wrap(reply);
        }

        int SetPOSBillData(DataSet req)
        {
            if (Para("RefuseBill") == "1") return 0;
            DataRow h = req.Tables[0].Rows[0];
            using (SQLiteConnection c = Open())
            {
                object id = Uploaded(c, "t_PosBill", h);
                if (id != null) return Convert.ToInt32(id);
                using (SQLiteTransaction tr = c.BeginTransaction())
                {
                    long nid = Insert(c, "t_PosBill", h, "FSubs_InterID", h["KInterID"]);
                    foreach (DataRow r in req.Tables[1].Rows) Insert(c, "t_PosBillEntry", r, "FInterID", nid);
                    foreach (DataRow r in req.Tables[2].Rows) Insert(c, "t_PosBillPay", r, "FInterID", nid);
                    tr.Commit();
                    return (int)nid;
                }
            }
        }

        DataSet GetUpPosDataOff(DataSet req)
        {
            DataTable reply = Reply("FSubs_InterID", "FHeaQ_InterID");
            using (SQLiteConnection c = Open())
                foreach (DataRow r in req.Tables[0].Rows)
                {
                    object id = Uploaded(c, "t_PosBill", r);
                    if (id != null) reply.Rows.Add(r["KInterID"], id);
                }
            return Wrap(reply);
        }

        DataSet SetPOSClassOffWord(DataSet req)
        {
            DataTable reply = Reply("KInterID");
            using (SQLiteConnection c = Open())
                foreach (DataRow r in req.Tables[0].Rows)
                    if (Exec(c, "UPDATE t_PosClass SET FEndTime = @e, FBoxEndAmt = @b, FMemberAmt = @m, FOffWorkFlag = 1 WHERE FInterID = @k",
                        "@e", r["FEndTime"], "@b", r["FBoxEndAmt"], "@m", r["FMemberAmt"], "@k", r["KInterID"]) > 0)
                        reply.Rows.Add(r["KInterID"]);
            return Wrap(reply);
        }

        DataSet GetTimeDetail(DataSet req)
        {
            DataTable reply = Reply("FEntryID", "FDetailID");
            using (SQLiteConnection c = Open())
                foreach (DataRow r in req.Tables[0].Rows)
                {
                    object id = Scalar(c, "SELECT FDetailID FROM t_MemberTimeDetail WHERE FEntryID = @e AND FStartDate = @s",
                        "@e", r["FEntryID"], "@s", r["FStartDate"]);
                    reply.Rows.Add(r["FEntryID"], id ?? Insert(c, "t_MemberTimeDetail", r, "FDetailID", null));
                }
            return Wrap(reply);
        }

        int SetBatchDepositeOrder(DataSet req)
        {
            using (SQLiteConnection c = Open())
                foreach (DataRow r in req.Tables[0].Rows)
                    if (Scalar(c, "SELECT FBillOrderID FROM t_MemberDepositOrder WHERE FPosOrderNo = @n AND FCorpID = @c",
                        "@n", r["FPosOrderNo"], "@c", r["FCorpID"]) == null)
                        Insert(c, "t_MemberDepositOrder", r, "FBillOrderID", null);
            return 1;
        }

        DataSet GetDepositeOff(DataSet req)
        {
            DataTable reply = Reply("FPosOrderNo", "FUpLoadFlag", "FBillOrderID");
            using (SQLiteConnection c = Open())
                foreach (DataRow r in req.Tables[0].Rows)
                {
                    object id = Scalar(c, "SELECT FBillOrderID FROM t_MemberDepositOrder WHERE FPosOrderNo = @n AND FCorpID = @c",
                        "@n", r["FPosOrderNo"], "@c", r["FCorpID"]);
                    if (id != null) reply.Rows.Add(r["FPosOrderNo"], 1, id);
                }
            return Wrap(reply);
        }

        DataSet DepositeRefund(DataSet req)
        {
            DataTable reply = Reply("FCurrentStateID", "FMessage", "FStatus");
            DataRow r = req.Tables[0].Rows[0];
            using (SQLiteConnection c = Open())
            {
                if (Exec(c, "UPDATE t_MemberDepositOrder SET FStatus = 99 WHERE FBillOrderID = @id", "@id", r["FBillOrderID"]) == 0)
                    reply.Rows.Add(-1, "order " + r["FBillOrderID"] + " not found", 0);
                else
                {
                    Insert(c, "t_DepositRefund", r, "FStatus", 99);
                    reply.Rows.Add(0, "", 99);
                }
            }
            return Wrap(reply);
        }

        bool SetGoodsImgFile(byte[] data, string json)
        {
            string name = Path.GetFileName(Regex.Match(json, "\"FileName\":\"([^\"]*)\"").Groups[1].Value);
            if (name.Length == 0 || data.Length == 0) return false;
            string dir = Path.Combine(dataDir, "files");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name), data);
            using (SQLiteConnection c = Open())
                Exec(c, "INSERT INTO t_GoodsImgFile (FFileName, FCorpID, FGoodsID, FSize) VALUES (@n, @c, @g, @s)", "@n", name,
                    "@c", Regex.Match(json, "\"FCorpID\":(\\d+)").Groups[1].Value, "@g", Regex.Match(json, "\"FGoodsID\":(\\d+)").Groups[1].Value,
                    "@s", data.Length);
            return true;
        }
        #endregion

        #region sysgoods photos
        long SetGoodImg(DataSet req)
        {
            long stamp = 0;
            using (SQLiteConnection c = Open())
                foreach (DataRow r in req.Tables[0].Rows)
                {
                    Exec(c, "DELETE FROM t_GoodImg WHERE FItemID = @i AND FCorpID = @c", "@i", r["FItemID"], "@c", r["FCorpID"]);
                    long id = Insert(c, "t_GoodImg", r);
                    stamp = Math.Max(stamp, ToLong(Scalar(c, "SELECT FModifyTime FROM t_GoodImg WHERE FID = @id", "@id", id)));
                }
            return stamp;
        }

        DataSet GetGoodImgList(int corpId, long lastTime, int page)
        {
            string sql = "SELECT FItemID, FGoodsImg, FImageData, FModifyTime AS FTimeStamp FROM t_GoodImg WHERE FCorpID = @c AND FModifyTime > @t";
            int size = ToInt(Para("PageSize"));
            DataSet ds = new DataSet();
            using (SQLiteConnection c = Open())
            {
                long count = ToLong(Scalar(c, "SELECT COUNT(*) FROM (" + sql + ")", "@c", corpId, "@t", lastTime));
                Add(ds, Query(c, sql + " ORDER BY FModifyTime LIMIT @n OFFSET @o", "@c", corpId, "@t", lastTime, "@n", size, "@o", page * size));
                DataTable st = Add(ds, new DataTable());
                st.Columns.Add("FPageCount", typeof(int));
                st.Rows.Add(Math.Max(1, (int)((count + size - 1) / size)));
            }
            return ds;
        }
        #endregion

        #region database
        SQLiteConnection Open()
        {
            SQLiteConnection c = new SQLiteConnection(conStr);
            c.Open();
            return c;
        }

        string Para(string name)
        {
            using (SQLiteConnection c = Open())
                return Convert.ToString(Scalar(c, "SELECT FValue FROM t_ServerPara WHERE FName = @n", "@n", name));
        }

        // runs SQL on the server's own data (test input, checks): every result set as tab-separated text
        public string AdminSql(string sql)
        {
            StringBuilder sb = new StringBuilder();
            lock (this)
                using (SQLiteConnection c = Open())
                    foreach (DataTable t in Batch(c, sql))
                    {
                        foreach (DataColumn col in t.Columns) sb.Append(col.Ordinal > 0 ? "\t" : "").Append(col.ColumnName);
                        sb.Append('\n');
                        foreach (DataRow r in t.Rows) sb.Append(string.Join("\t", r.ItemArray)).Append('\n');
                        sb.Append('\n');
                    }
            return sb.Length == 0 ? "ok\n" : sb.ToString();
        }

        static List<DataTable> Batch(SQLiteConnection c, string sql)
        {
            List<DataTable> list = new List<DataTable>();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, c))
            using (SQLiteDataReader r = cmd.ExecuteReader())
                do { if (r.FieldCount > 0) list.Add(Read(r)); } while (r.NextResult());
            return list;
        }

        static DataTable Query(SQLiteConnection c, string sql, params object[] p)
        {
            using (SQLiteCommand cmd = Command(c, sql, p))
            using (SQLiteDataReader r = cmd.ExecuteReader())
                return Read(r);
        }

        /// <summary>The server id of a row uploaded before, found by the POS's id, bill number and stock.</summary>
        static object Uploaded(SQLiteConnection c, string table, DataRow r)
        {
            return Scalar(c, "SELECT FInterID FROM " + table + " WHERE FSubs_InterID = @k AND FBillNo = @b AND FStockID = @s",
                "@k", r["KInterID"], "@b", r["FBillNo"], "@s", r["FStockID"]);
        }

        static object Scalar(SQLiteConnection c, string sql, params object[] p)
        {
            using (SQLiteCommand cmd = Command(c, sql, p))
            {
                object o = cmd.ExecuteScalar();
                return o is DBNull ? null : o;
            }
        }

        static int Exec(SQLiteConnection c, string sql, params object[] p)
        {
            using (SQLiteCommand cmd = Command(c, sql, p)) return cmd.ExecuteNonQuery();
        }

        static SQLiteCommand Command(SQLiteConnection c, string sql, object[] p)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, c);
            for (int i = 0; i + 1 < p.Length; i += 2)
                if (sql.Contains((string)p[i])) cmd.Parameters.AddWithValue((string)p[i], p[i + 1] ?? DBNull.Value);
            return cmd;
        }

        // inserts the row's columns that the table has; name/value pairs in extra take precedence
        static long Insert(SQLiteConnection c, string table, DataRow row, params object[] extra)
        {
            HashSet<string> cols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow t in Query(c, "SELECT name FROM pragma_table_info(@t)", "@t", table).Rows) cols.Add((string)t[0]);
            List<object> pairs = new List<object>();
            HashSet<string> used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i + 1 < extra.Length; i += 2)
                if (cols.Contains((string)extra[i]) && used.Add((string)extra[i])) { pairs.Add(extra[i]); pairs.Add(extra[i + 1]); }
            foreach (DataColumn dc in row.Table.Columns)
                if (cols.Contains(dc.ColumnName) && used.Add(dc.ColumnName)) { pairs.Add(dc.ColumnName); pairs.Add(row[dc]); }
            StringBuilder names = new StringBuilder(), vals = new StringBuilder();
            using (SQLiteCommand cmd = new SQLiteCommand(c))
            {
                for (int i = 0; i < pairs.Count; i += 2)
                {
                    names.Append(i > 0 ? "," : "").Append(pairs[i]);
                    vals.Append(i > 0 ? "," : "").Append("@p").Append(i);
                    cmd.Parameters.AddWithValue("@p" + i, pairs[i + 1] ?? DBNull.Value);
                }
                cmd.CommandText = "INSERT INTO " + table + " (" + names + ") VALUES (" + vals + ")";
                cmd.ExecuteNonQuery();
            }
            return c.LastInsertRowId;
        }

        static DataTable Read(SQLiteDataReader r)
        {
            DataTable dt = new DataTable();
            for (int i = 0; i < r.FieldCount; i++)
            {
                string name = r.GetName(i);
                while (dt.Columns.Contains(name)) name += "1";
                dt.Columns.Add(name, r.GetFieldType(i));
            }
            while (r.Read())
            {
                object[] v = new object[r.FieldCount];
                for (int i = 0; i < v.Length; i++) v[i] = r.IsDBNull(i) ? DBNull.Value : r.GetValue(i);
                dt.Rows.Add(v);
            }
            return dt;
        }
        #endregion

        static DataTable Add(DataSet ds, DataTable t)
        {
            t.TableName = ds.Tables.Count == 0 ? "Table" : "Table" + ds.Tables.Count;
            ds.Tables.Add(t);
            return t;
        }

        static DataTable Reply(params string[] cols)
        {
            DataTable t = new DataTable("Table");
            foreach (string col in cols) t.Columns.Add(col);
            return t;
        }

        static DataSet Wrap(DataTable t)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(t);
            return ds;
        }

        static DataSet Unzip(string base64)
        {
            DataSet ds = UnZipClass.ConvertZipBufferToDataSet(Convert.FromBase64String(base64));
            if (ds == null || ds.Tables.Count == 0) throw new InvalidOperationException("request is not a zipped DataSet");
            return ds;
        }

        static byte[] Zip(DataSet ds) { return UnZipClass.ConvertDataSetToZipBuffer(ds); }
        static int ToInt(object o) { return o == null || o is DBNull || "".Equals(o) ? 0 : Convert.ToInt32(o); }
        static long ToLong(object o) { return o == null || o is DBNull || "".Equals(o) ? 0 : Convert.ToInt64(o); }
    }
}
