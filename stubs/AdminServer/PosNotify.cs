// Stand-in for the hub's PosNotify (not the real hub): keeps every reply the POS posts to it (the
// waiter app's messages as NorlaDor.Interface.SignalClientServices answered them) in
// <data>/posnotify.json and answers true. Also accepts takeout orders the POS confirms
// (ConfirmWaimaiOrder), kept in <data>/waimaiconfirmed.json. The POS posts to corehubUrl without the channel port, so
// when run as a program the stand-in takes that call alone on the hub's default port 80 too.
using System;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace AdminServer
{
    public partial class Program
    {
        partial void AddRoutes()
        {
            routes["/Interface/PosNotify"] = (req, body) =>
            {
                lock (sync)
                {
                    var all = Rows("posnotify");
                    all.Add(JToken.Parse(body));
                    SaveRows("posnotify", all);
                }
                return true;
            };
            routes["/Api/Pos/ConfirmWaimaiOrder"] = (req, body) =>
            {
                var refused = Authorized(req);
                if (refused != null) return refused;
                lock (sync) Keep("waimaiconfirmed", new JArray(JObject.Parse(body)), "orderId");
                return new { code = 0, msg = "接单成功" };
            };
            if (System.Reflection.Assembly.GetEntryAssembly() != typeof(Program).Assembly) return;
            var hub = new HttpListener();
            hub.Prefixes.Add("http://127.0.0.1:80/Interface/PosNotify/");
            try { hub.Start(); }
            catch (Exception ex) { Console.WriteLine("PosNotify on the hub's default port not taken: " + ex.Message); return; }
            new Thread(() => { while (true) { var ctx = hub.GetContext(); ThreadPool.QueueUserWorkItem(_ => Handle(ctx)); } }) { IsBackground = true }.Start();
        }
    }
}
