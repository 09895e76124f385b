using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.FromBody;
using CoreShop.Model.UI;
using CoreShop.Model.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CoreShop.Services
{
    /// <summary>Talks to the restaurant admin back end: login, the server's timestamps (from the
    /// hub) and the downloads of its data sets into the restaurant tables.
    /// Each Get* downloads the rows of one data set changed since the POS's timestamp for it
    /// (exchange.timeStampPos), skips the call when the server has nothing newer
    /// (exchange.timeStampRmo), stores the rows (insert or update by key), advances the timestamp
    /// and writes it into exchange.content; it returns the number of rows stored. exchange.code is
    /// the code of the last reply (200 = token refused); any other failure sets exchange.status
    /// false. A null exchange downloads the whole set. No Get* throws.</summary>
    public partial class PosRemoteServices
    {
        private readonly string adminApiUrl;

        public PosRemoteServices(string adminApiUrl)
        {
            this.adminApiUrl = (adminApiUrl ?? "").TrimEnd('/');
        }

        /// <summary>Logs in at the admin back end; the user (password kept encrypted) and in data
        /// its token, or null when the login is refused.</summary>
        public sysuser GetJwtToken(string userName, string password, ref LoginData data)
        {
            try
            {
                var reply = Post("/Api/Pos/GetJwtToken", new { userName, passWord = password }, null);
                if (reply == null || reply.code != 0 || !(reply.data is JObject d)) return null;
                var user = d["user"].ToObject<sysuser>();
                user.passWord = Security.Encrypt(password);
                data.token = (string)d["token"];
                return user;
            }
            catch { return null; }
        }

        /// <summary>The server's timestamps of the store (or corp) id, from the hub at url, into
        /// exchange.timeStampRmo; false when the hub does not answer with them.</summary>
        public bool GetDataTimestamp(string url, int storeId, ref corecmsexchange exchange)
        {
            try
            {
                var reply = JsonConvert.DeserializeObject<AdminUiCallBack>(HttpUtil.httpPost2(url, JsonConvert.SerializeObject(new { storeId }), null));
                if (reply == null || reply.code != 0 || !(reply.data is JObject d)) return false;
                exchange.timeStampRmo = d.ToObject<PosExchangeModel>();
                return true;
            }
            catch { return false; }
        }

        public int GetFoodCategory(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodCategory", "corecmsfoodcategory");
        public int GetFoodList(corecmsstore store, sysuser user, corecmsexchange exchange, ref string errMessage)
        {
            var err = new StringBuilder();
            int n = Download(user, exchange, "food", "corecmsfood", false, err);
            errMessage += err.ToString();
            return n;
        }
        public int GetDeskCategory(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "deskCategory", "corecmsfooddeskcategory");
        public int GetDeskList(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "desk", "corecmsfooddesk");
        public int GetFoodSpec(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodSpec", "corecmsfoodspec");
        public int GetFoodSoldout(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodSoldout", "corecmsfoodsoldout");
        public int GetFeedCategory(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "feedCategory", "corecmsfoodfeedcategory");
        public int GetFoodFeed(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodFeed", "corecmsfoodfeed");
        public int GetFoodDetailFeed(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodDetailFeed", "corecmsfooddetailfeed");
        public int GetFoodTaskCategory(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodTaskCategory", "corecmsfoodtaskcategory");
        public int GetFoodTask(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodTask", "corecmsfoodtask");
        public int GetFoodDetailTask(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodDetailTask", "corecmsfooddetailtask");
        public int GetFoodPack(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodPack", "corecmsfoodpack");
        public int GetFoodPackDetail(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodPackDetail", "corecmsfoodpackdetail");
        // Member data is held by the corp when the store belongs to one.
        public int GetUserCategory(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "userCategory", "corecmsusercategory", true);
        public int GetUserList(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "user", "corecmsuser", true);
        public int GetUserDepositrules(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "userDepositrules", "corecmsuserdepositrules", true);
        public int GetUserGrade(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "userGrade", "corecmsusergrade", true);
        public int GetFoodTag(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodTag", "corecmsfoodtag");
        /// <summary>Orders taken elsewhere (other terminals, online), with their lines and
        /// payments; they are stored as already uploaded.</summary>
        public int GetFoodOrder(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "order", "corecmsfoodordermaster", false, null, row =>
        {
            row["isUpload"] = true;
            if (row["details"] is JArray details) Store("corecmsfoodorderdetail", details, null);
            if (row["payments"] is JArray payments) Store("corecmsfoodorderpayment", payments, null);
        });
        public int GetRole(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "role", "sysrole");
        public int GetDeskFee(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "deskFee", "corecmsfooddeskfee");
        public int GetScreen(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "screen", "corecmsscreen");
        public int GetDiscountrules(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "discountrules", "corecmsdiscountrules");
        public int GetDepartment(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "department", "corecmsdepartment");
        public int GetUserIntegralRules(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "userIntegralRules", "corecmsuserintegralrules", true);
        /// <summary>The store's system users; a local user's token and login time are kept.</summary>
        public int GetSysUser(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "sysUser", "sysuser", false, null, row =>
        {
            row.Remove("ccessToken");
            row.Remove("loginTime");
        });
        public int GetFoodGroup(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodGroup", "corecmsfoodgroup");
        public int GetFoodDetailGroup(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "foodDetailGroup", "corecmsfooddetailgroup");
        public int GetStoreOrganization(corecmsstore store, sysuser user, corecmsexchange exchange) => Download(user, exchange, "store", "corecmsstore");

        private int Download(sysuser user, corecmsexchange exchange, string set, string table, bool corp = false, StringBuilder err = null, Action<JObject> prepare = null)
        {
            try
            {
                var prop = typeof(PosExchangeModel).GetProperty(set);
                var pos = exchange?.timeStampPos;
                var rmo = corp && user != null && user.corpId > 0 && exchange?.corpTimeStampRmo != null ? exchange.corpTimeStampRmo : exchange?.timeStampRmo;
                long since = pos == null ? 0 : Stamp(prop, pos);
                if (rmo != null && Stamp(prop, rmo) <= since) return 0;

                int id = user == null ? 0 : corp && user.corpId > 0 ? user.corpId : user.storeId;
                var reply = Post("/Api/PosData/" + set, new { storeId = id, timeStamp = since }, user?.ccessToken);
                if (exchange != null) exchange.code = reply?.code ?? -1;
                // 200: the token was refused; the caller logs in again and repeats the step,
                // whose timestamp stays as it was.
                if (reply != null && reply.code == 200) return 0;
                if (reply == null || reply.code != 0 || !(reply.data is JArray rows))
                {
                    if (exchange != null) exchange.status = false;
                    return 0;
                }
                foreach (JObject row in rows) prepare?.Invoke(row);
                int n = Store(table, rows, err);
                if (pos != null)
                {
                    long newest = rows.Select(r => (long?)r["modifyTime"] ?? 0).DefaultIfEmpty(0).Max();
                    prop.SetValue(pos, Math.Max(since, Math.Max(newest, rmo == null ? 0 : Stamp(prop, rmo))));
                    exchange.content = JsonConvert.SerializeObject(pos);
                }
                return n;
            }
            catch
            {
                if (exchange != null) exchange.status = false;
                return 0;
            }
        }

        private static long Stamp(System.Reflection.PropertyInfo prop, PosExchangeModel m) => Convert.ToInt64(prop.GetValue(m) ?? 0L);

        private AdminUiCallBack Post(string path, object body, string token)
        {
            return JsonConvert.DeserializeObject<AdminUiCallBack>(HttpUtil.httpPost2(adminApiUrl + path, JsonConvert.SerializeObject(body), token));
        }

        /// <summary>Inserts the rows into table, or updates the row with the same key; only the
        /// fields the table has are written. A row that fails is told in err; the count of rows
        /// stored.</summary>
        private static int Store(string table, JArray rows, StringBuilder err)
        {
            int n = 0;
            using (var conn = CoreShopDb.Open())
            {
                var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                string key = null;
                using (var cmd = new SQLiteCommand($"PRAGMA table_info([{table}])", conn))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        columns.Add(r["name"].ToString());
                        if (Convert.ToInt32(r["pk"]) > 0) key = r["name"].ToString();
                    }
                foreach (JObject row in rows)
                {
                    var fields = row.Properties().Where(p => columns.Contains(p.Name) && p.Value is JValue).ToList();
                    if (fields.Count == 0) continue;
                    string names = string.Join(",", fields.Select(f => "[" + f.Name + "]"));
                    string values = string.Join(",", fields.Select((f, i) => "@p" + i));
                    string sets = string.Join(",", fields.Where(f => !f.Name.Equals(key, StringComparison.OrdinalIgnoreCase)).Select(f => $"[{f.Name}] = excluded.[{f.Name}]"));
                    string sql = $"INSERT INTO [{table}] ({names}) VALUES ({values})"
                        + (sets == "" ? " ON CONFLICT DO NOTHING" : $" ON CONFLICT([{key}]) DO UPDATE SET {sets}");
                    try
                    {
                        using (var cmd = new SQLiteCommand(sql, conn))
                        {
                            for (int i = 0; i < fields.Count; i++)
                                cmd.Parameters.AddWithValue("@p" + i, ((JValue)fields[i].Value).Value ?? DBNull.Value);
                            cmd.ExecuteNonQuery();
                        }
                        n++;
                    }
                    catch (Exception ex)
                    {
                        err?.Append("  " + table + " " + (row[key ?? "id"] ?? "") + " " + (row["name"] ?? "") + " 保存失败：" + ex.Message + "\r\n");
                    }
                }
            }
            return n;
        }
    }
}
