// Stand-in for the restaurant admin back end, its hub and the store's third-party platform: a
// plain HttpListener program on 127.0.0.1, not the real services. Its data sets are JSON arrays
// in <data>/<set>.json (made from seed.json when missing; each row has a modifyTime), so they can
// be edited while it runs. Logins hand out tokens held in memory only, so after a restart every
// token is refused with code 200.
// Usage: mono AdminServer.exe [--port 8090] [--data <dir>]
//   POST /Api/Pos/GetJwtToken                     {userName, passWord} -> {token, user}; the user's channel is this port
//   POST /Api/PosData/<set>                       {storeId, timeStamp} -> rows of <set> with a newer modifyTime
//   POST /Api/corecmsfoodsalemaster/ReceiveDataList  uploaded orders -> <data>/uploads.json; members' amounts back
//   POST /Interface/GetDataTimestamp              (hub) {storeId} -> the newest modifyTime of every set
//   POST /Platform/ReceiveOrders                  (platform) encrypted orders -> <data>/platform.json
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AdminServer
{
    public partial class Program
    {
        /// <summary>The password the POS encrypts what it sends the platform with (CoreShop.Library.Encry).</summary>
        const string PlatformPassword = "CoreShop.Platform";
        readonly string dataDir;
        readonly HttpListener listener = new HttpListener();
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly object sync = new object();
        /// <summary>Handlers by path: the JSON request body and the listener port, the reply object.</summary>
        readonly Dictionary<string, Func<HttpListenerRequest, string, object>> routes = new Dictionary<string, Func<HttpListenerRequest, string, object>>(StringComparer.OrdinalIgnoreCase);

        static int Main(string[] args)
        {
            int port = 8090;
            string dir = "admindata";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") dir = args[i + 1];
            }
            var host = new Program(dir, port);
            Console.WriteLine("AdminServer on 127.0.0.1:" + port + ", data " + host.dataDir);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts a server on 127.0.0.1:port keeping its data in dir.</summary>
        public Program(string dir, int port)
        {
            dataDir = Path.GetFullPath(dir);
            Directory.CreateDirectory(dataDir);
            using (var r = new StreamReader(typeof(Program).Assembly.GetManifestResourceStream("seed.json"), Encoding.UTF8))
                foreach (var set in JObject.Parse(r.ReadToEnd()).Properties())
                    if (!File.Exists(SetFile(set.Name))) File.WriteAllText(SetFile(set.Name), set.Value.ToString(), new UTF8Encoding(false));
            routes["/Api/Pos/GetJwtToken"] = Login;
            routes["/Api/corecmsfoodsalemaster/ReceiveDataList"] = (req, body) => Authorized(req) ?? ReceiveOrders(JObject.Parse(body));
            routes["/Interface/GetDataTimestamp"] = (req, body) => Timestamps();
            routes["/Platform/ReceiveOrders"] = PlatformOrders;
            AddRoutes();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Where other parts of the stand-in add their handlers.</summary>
        partial void AddRoutes();

        public void Stop() { listener.Close(); }

        /// <summary>The rows of a data set (or of uploads / platform).</summary>
        public JArray Rows(string set)
        {
            lock (sync) return File.Exists(SetFile(set)) ? JArray.Parse(File.ReadAllText(SetFile(set), Encoding.UTF8)) : new JArray();
        }

        public void SaveRows(string set, JArray rows)
        {
            lock (sync) File.WriteAllText(SetFile(set), rows.ToString(), new UTF8Encoding(false));
        }

        string SetFile(string set) => Path.Combine(dataDir, set + ".json");

        void Handle(HttpListenerContext ctx)
        {
            object reply;
            int status = 200;
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                if (routes.TryGetValue(path, out var route)) reply = route(ctx.Request, body);
                else if (path.StartsWith("/Api/PosData/", StringComparison.OrdinalIgnoreCase))
                    reply = Authorized(ctx.Request) ?? Download(path.Substring("/Api/PosData/".Length), JObject.Parse(body));
                else { status = 404; reply = new { code = 404, msg = "not found: " + path }; }
            }
            catch (Exception ex) { status = 500; reply = new { code = 500, msg = ex.Message }; }
            byte[] bs = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bs, 0, bs.Length);
            ctx.Response.Close();
        }

        /// <summary>Null when the request carries a token this server handed out, else the code-200 reply.</summary>
        object Authorized(HttpListenerRequest req)
        {
            string auth = req.Headers["Authorization"] ?? "";
            string token = auth.StartsWith("Bearer ") ? auth.Substring(7) : "";
            lock (sync) if (tokens.Contains(token)) return null;
            return new { code = 200, msg = "登录已失效，请重新登录" };
        }

        object Login(HttpListenerRequest req, string body)
        {
            var q = JObject.Parse(body);
            var user = Rows("sysUser").OfType<JObject>().FirstOrDefault(u => (string)u["userName"] == (string)q["userName"] && (string)u["passWord"] == (string)q["passWord"]);
            if (user == null) return new { code = 1, msg = "用户名或密码错误" };
            string token = Guid.NewGuid().ToString("N");
            lock (sync) tokens.Add(token);
            user.Remove("passWord");
            user["channel"] = req.Url.Port;
            return new { code = 0, msg = "登录成功", data = new { token, user } };
        }

        object Download(string set, JObject q)
        {
            long since = (long?)q["timeStamp"] ?? 0;
            var rows = new JArray(Rows(set).Where(r => ((long?)r["modifyTime"] ?? 0) > since));
            foreach (JObject r in rows) r.Remove("passWord");
            return new { code = 0, msg = "", data = rows };
        }

        object Timestamps()
        {
            var data = new JObject();
            foreach (var file in Directory.GetFiles(dataDir, "*.json"))
            {
                string set = Path.GetFileNameWithoutExtension(file);
                data[set] = Rows(set).Select(r => (long?)r["modifyTime"] ?? 0).DefaultIfEmpty(0).Max();
            }
            return new { code = 0, msg = "", data };
        }

        /// <summary>Takes uploaded orders with their lines, payments and shifts; refuses (code 1) a
        /// batch with an order that has no lines. Members who ordered get the order's points, and
        /// pay what they paid from their balance; their amounts go back in otherData.</summary>
        object ReceiveOrders(JObject q)
        {
            var masters = q["masterDatas"] as JArray ?? new JArray();
            var details = q["detailDatas"] as JArray ?? new JArray();
            var payments = q["orderPayment"] as JArray ?? new JArray();
            foreach (var m in masters)
                if (!details.Any(d => (long)d["orderId"] == (long)m["orderId"]))
                    return new { code = 1, msg = "订单" + m["orderNo"] + "没有明细" };
            var members = new List<JObject>();
            lock (sync)
            {
                var users = Rows("user");
                foreach (var m in masters)
                {
                    var u = users.OfType<JObject>().FirstOrDefault(x => (long)x["id"] == ((long?)m["userId"] ?? 0));
                    if (u == null) continue;
                    var known = Rows("uploads").Any(x => (long)x["orderId"] == (long)m["orderId"]);
                    if (!known)
                    {
                        u["point"] = ((int?)u["point"] ?? 0) + ((int?)m["userPoint"] ?? 0);
                        u["balance"] = ((decimal?)u["balance"] ?? 0) - payments.Where(p => (long)p["orderId"] == (long)m["orderId"] && (string)p["paymentCode"] == "balance").Sum(p => (decimal)p["amount"]);
                        u["modifyTime"] = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                    }
                    if (!members.Contains(u)) members.Add(u);
                }
                SaveRows("user", users);
                Keep("uploads", masters, "orderId");
                Keep("uploadDetails", details, "id");
                Keep("uploadPayments", payments, "id");
                Keep("uploadClasses", q["orderClass"] as JArray ?? new JArray(), "id");
            }
            var otherData = members.Select(u => new { id = (long)u["id"], balance = (decimal?)u["balance"] ?? 0, giftBalance = (decimal?)u["giftBalance"] ?? 0, point = (int?)u["point"] ?? 0 });
            return new { code = 0, msg = "上传成功", otherData };
        }

        /// <summary>The platform: decrypts the posted orders and keeps them.</summary>
        object PlatformOrders(HttpListenerRequest req, string body)
        {
            JObject q;
            try { q = JObject.Parse(Encoding.UTF8.GetString(NorlaDor.Aes.Simple(false, Convert.FromBase64String(body), PlatformPassword))); }
            catch { return new { code = 1, msg = "数据无法解密" }; }
            lock (sync) Keep("platform", q["masterDatas"] as JArray ?? new JArray(), "orderId");
            return new { code = 0, msg = "同步成功" };
        }

        /// <summary>Adds the rows to a set file, replacing rows with the same key.</summary>
        void Keep(string set, JArray rows, string key)
        {
            var all = Rows(set);
            foreach (var r in rows)
            {
                var old = all.FirstOrDefault(x => (string)x[key] == (string)r[key]);
                if (old != null) all.Remove(old);
                all.Add(r);
            }
            SaveRows(set, all);
        }
    }
}
