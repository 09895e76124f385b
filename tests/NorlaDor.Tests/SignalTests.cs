/*
 * These tests drive SignalClientServices.ReceiveMessage with numbered message codes. They run
 * against a seeded restaurant database and a local HTTP listener that the seed names as
 * corehubUrl, so every reply the handler posts lands in posted. Send fills each message with a
 * fresh msgId unless one is given, and reads status, msg and data back from the same model after
 * handling. The tests then read orders, print tasks, payments and points through the services. The
 * constructor must set the paths before running the seed and call GetSysPara after it, so the
 * updated hub URL is read.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.FromBody;
using CoreShop.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorlaDor.Interface;
using Xunit;

namespace NorlaDor.Tests
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own folder, database and port,
    /// and Dispose closes that listener.
    /// </summary>
    public class SignalTests : IDisposable
    {
        /// <summary>
        /// Static, so msgIds stay unique across every test in the run; a reused msgId would be
        /// dropped as a repeat.
        /// </summary>
        static int seq;
        readonly HttpListener hub = new HttpListener();
        /// <summary>
        /// Locked because Receive runs on listener callback threads while the test thread reads the
        /// list.
        /// </summary>
        readonly List<string> posted = new List<string>();

        // A fresh restaurant database (the example's seed), set.ini naming print scheme 1, and a hub
        // that keeps the replies the handler posts.
        public SignalTests()
        {
            string dir = Path.Combine(Path.GetTempPath(), "waiter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "set.ini"), "[SystemPara]\nprintscheme_id=1\n");
            // Set before the seed runs, so set.ini and the database are found in the new folder.
            SysVar.mCurrentPath = dir;
            CoreShopDb.DbPath = Path.Combine(dir, "CoreShop.db");
            // Binding port 0 makes the OS pick a free port, which is then released for
            // HttpListener to claim.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            hub.Prefixes.Add($"http://127.0.0.1:{port}/");
            hub.Start();
            hub.BeginGetContext(Receive, null);
            // The seed is extended with an update pointing corehubUrl at this listener, so replies
            // come here.
            string seed = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "waiter-seed.sql"))
                + $"UPDATE corecmssystemsetup SET corehubUrl = 'http://127.0.0.1:{port}';";
            using (var c = CoreShopDb.Open())
            using (var cmd = new SQLiteCommand(seed, c)) cmd.ExecuteNonQuery();
            SysClass.GetSysPara();
        }

        /// <summary>
        /// Stores the posted body, answers "true", then waits for the next request. Once the
        /// listener is closed, EndGetContext throws, the catch ends the loop, and no new wait is
        /// started.
        /// </summary>
        void Receive(IAsyncResult ar)
        {
            try
            {
                var ctx = hub.EndGetContext(ar);
                lock (posted) posted.Add(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                var b = System.Text.Encoding.UTF8.GetBytes("true");
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
                // Re-armed only after replying, so requests are handled one at a time.
                hub.BeginGetContext(Receive, null);
            }
            catch (Exception) { }
        }

        public void Dispose() => hub.Close();

        /// <summary>
        /// Data goes through JToken.FromObject, so anonymous objects, numbers and strings are all
        /// accepted. The handler writes its results into m, which is returned.
        /// </summary>
        static FromBodyModel Send(int code, object data, string msgId = null)
        {
            var m = new FromBodyModel { code = code, msgId = msgId ?? "t" + (++seq), storeId = 1, userId = 1, data = JToken.FromObject(data) };
            SignalClientServices.ReceiveMessage(m);
            return m;
        }

        /// <summary>
        /// Code 103 opens the table and returns the new order id as a string in data, parsed here;
        /// the order is tied to memberId 1.
        /// </summary>
        static long Open(long deskId = 1) => long.Parse((string)Send(103, new { deskId, person = 2, memberId = 1 }).data);

        /// <summary>
        /// Places two lines: food 1 twice with task 2 and add-on 1, and food 2 once with nothing
        /// added. It fails the test unless status is 0.
        /// </summary>
        static void Order(long orderId) => Assert.Equal(0, Send(108, new
        {
            orderId, deskId = 1,
            items = new object[] { new { foodId = 1, quantity = 2, specIds = new long[0], taskIds = new[] { 2 }, feedIds = new[] { 1 } }, new { foodId = 2, quantity = 1, specIds = new long[0], taskIds = new long[0], feedIds = new long[0] } }
        }).status);

        [Fact]
        public void LoginAnswersTheWaiterOrFailure()
        {
            Assert.Equal("登录失败", Send(101, new { userName = "admin", password = "bad" }).msg);
            var ok = Send(101, new { userName = "admin", password = "123456" });
            Assert.Equal(0, ok.status);
            Assert.Equal("admin", ((sysuser)ok.data).userName);
            // Each handled login posts one reply, whether it succeeds or fails.
            Assert.Equal(2, posted.Count);
        }

        [Fact]
        public void ListsMenuTablesAndPrinters()
        {
            var cats = Send(116, new { });
            Assert.Equal("全部,热菜,饮品", string.Join(",", JArray.FromObject(cats.data).Select(p => (string)p["name"])));
            Assert.Single(JArray.FromObject(Send(107, new { foodTypeId = 1, name = "" }).data));
            var detail = JObject.FromObject(Send(111, new { id = 1 }).data);
            Assert.Equal(2, ((JArray)detail["taskTypeList"]).Count);
            Assert.Equal("加蛋", (string)detail["feedTypeList"][0]["name"]);
            // The table is opened between the listings so that 117 and 128 each return a single
            // table.
            Open();
            Assert.Equal("A2", (string)JArray.FromObject(Send(117, new { }).data).Single()["name"]);
            Assert.Equal("A1", (string)JArray.FromObject(Send(128, new { categoryId = 0, type = 0, id = 0 }).data).Single()["deskName"]);
            Assert.Single(JArray.FromObject(Send(118, new { }).data));
            Assert.Equal("前台", (string)JArray.FromObject(Send(132, new { }).data).Single()["name"]);
            Assert.Equal("少冰", (string)JArray.FromObject(Send(129, new { type = 1 }).data).Single()["name"]);
        }

        [Fact]
        public void TableOpenSpellTransferAndCancel()
        {
            long orderId = Open();
            // A second 103 on the same table is refused.
            Assert.Equal("开台失败，该桌台已在使用", Send(103, new { deskId = 1, person = 2 }).msg);
            // Code 139 on an already open table creates another order, numbered "1".
            var spell = Send(139, new { deskId = 1, person = 4 });
            Assert.Equal("1", new corecmsfoodorderingmasterServices().GetById((long)spell.data).number);
            Assert.Equal(0, Send(142, new { orderId, person = 5 }).status);
            Assert.Equal(0, Send(122, new { memberId = 1, orderId = (long)spell.data }).status);
            Assert.Equal(1, new corecmsfoodorderingmasterServices().GetById((long)spell.data).userId);
            // The first order moves to table 2 and is then ordered on. Code 141 on table 2 is
            // refused because items exist, while code 141 on table 1 succeeds and deletes the
            // order made by code 139.
            Assert.Equal(0, Send(104, new { orderId, deskId = 2 }).status);
            Order(orderId);
            var refused = Send(141, new { deskId = 2 });
            Assert.Equal(new object[] { 1, "有已点菜的数据，不能消台" }, new object[] { refused.status, refused.msg });
            Assert.Equal(0, Send(141, new { deskId = 1 }).status);
            Assert.Null(new corecmsfoodorderingmasterServices().GetById((long)spell.data));
        }

        [Fact]
        public void OrderingWithTaskAndAddOnThenLineOperations()
        {
            // Order id 1 does not exist yet, so ordering is refused before any table is opened.
            var refused = Send(108, new { orderId = 1, deskId = 1, items = new object[0] });
            Assert.Equal(new object[] { 1, "下单失败,还没有开台" }, new object[] { refused.status, refused.msg });
            long orderId = Open();
            Order(orderId);
            var seen = JObject.FromObject(Send(113, new { orderId, deskId = 1 }).data);
            var first = seen["list1"][0];
            // member grade 90%: 27 x 2, add-on 2 x 2, task 3
            Assert.Equal(new[] { 54m, 4m, 3m }, new[] { (decimal)first["realAmount"], (decimal)first["feedAmount"], (decimal)first["taskAmount"] });
            Assert.Equal("加大份", (string)first["taskList"][0]["name"]);
            // Ordering leaves two print tasks of bill type 3.
            Assert.Equal(2, new corecmsprinttaskdetailServices().Query(p => p.billtypeId == 3).Count);

            // Code 138 applies a value-80 discount to the order; the line operations that follow
            // each must report status 0.
            Assert.Equal(0, Send(138, new { id = 0, orderId, type = 1, value = 80, desc = "八折" }).status);
            Assert.Equal(0, Send(137, new { id = 2 }).status);
            Assert.Equal(0, Send(145, new { id = 1 }).status);
            Assert.Equal(0, Send(146, new { orderId }).status);
            Assert.Equal(0, Send(115, new { id = 1 }).status);
            Assert.Equal(0, Send(136, new { id = 1 }).status);
            var lines = new corecmsfoodorderingServices().QueryByOrderId(orderId);
            // After these steps, the first line's realPrice is 24 and the add-on line has
            // realPrice 0 with sourcePrice 4.
            Assert.Equal(new object[] { 24m, "打包", 3, 0, 0m, 4m }, new object[] { lines[0].realPrice, lines[0].parcel, lines[0].callType, lines[1].dataType, lines[1].realPrice, lines[1].sourcePrice });
            Assert.Equal(3, new corecmsprinttaskdetailServices().Query(p => p.billtypeId == 6 || p.billtypeId == 7).Count);

            var refund = Send(112, new { id = 1, quantity = 1 });
            Assert.Equal(new object[] { 0, "退菜成功." }, new object[] { refund.status, refund.msg });
            // An unknown line id is refused with status 1.
            Assert.Equal(1, Send(112, new { id = 99 }).status);
            // After returning one of the two portions, the order total is 31.
            Assert.Equal(31m, new corecmsfoodorderingmasterServices().GetById(orderId).sumAllAmount);
        }

        [Fact]
        public void SettleWithCashSavesOrderPaymentPointsAndBill()
        {
            long orderId = Open();
            Order(orderId);
            Assert.Equal(0, Send(134, new { orderId }).status);
            // 27 x 2 + add-on 4 + task 3, and 4.5
            var settle = Send(199, new { orderId, payStatus = 0, orderAmount = 65.5, payment = new[] { new { paymentCode = "cash", amount = 65.5 } } });
            Assert.Equal(new object[] { 0, "结算成功" }, new object[] { settle.status, settle.msg });
            var order = new corecmsfoodordermasterServices().GetById(orderId);
            // The 65.5 paid yields 65 points, the whole part, and the member's point total
            // matches.
            Assert.Equal(new object[] { 65.5m, 65.5m, 65, "A1" }, new object[] { order.sumAllAmount, order.payAmount, order.userPoint, order.deskName });
            Assert.Equal(65, new corecmsuserServices().GetById(1L).point);
            // After settling, the ordering record is gone and the order exists only as a finished
            // order.
            Assert.Null(new corecmsfoodorderingmasterServices().GetById(orderId));
            Assert.Equal(2, new corecmsprinttaskdetailServices().Query(p => p.billtypeId == 1).Count);
            long other = Open(2);
            Order(other);
            // A balance payment of 500 is refused when the member's balance is not enough.
            var noPay = Send(199, new { orderId = other, payStatus = 0, payment = new[] { new { paymentCode = "balance", amount = 500 } } });
            Assert.Equal(new object[] { 1, "会员余额不足" }, new object[] { noPay.status, noPay.msg });
        }

        [Fact]
        public void SettingsShiftOnlineAndTakeoutOrders()
        {
            Assert.Equal(0, Send(144, new { sysUserId = 1, prePayPrtId = 1 }).status);
            Assert.Equal(1, ((corecmssystemappset)Send(143, new { }).data).prePayPrtId);
            Assert.Equal("当前系统未当班", Send(148, new { }).msg);
            Assert.Equal(0, Send(130, new { }).code);

            var push = new { orderMasterList = new[] { new { orderId = 900, sourceType = 1, modifyTime = 5 } }, orderDetailList = new[] { new { orderId = 900, name = "宫保鸡丁", quantity = 1 } } };
            using (var c = CoreShopDb.Open())
            using (var cmd = new SQLiteCommand("UPDATE corecmsexchange SET content = NULL", c)) cmd.ExecuteNonQuery();   // no progress recorded yet
            // Both pushes reuse msgId "same", so the second goes through the repeat check; status
            // 0 is also the model default.
            Assert.Equal(0, Send(131, push, "same").status);
            // The pushed modifyTime 5 is recorded as the order progress.
            Assert.Contains("\"order\":5", new corecmsexchangeServices().GetById(1).content);
            Assert.Equal(0, Send(131, push, "same").status);
            var order = new corecmsfoodordermasterServices().GetById(900L);
            Assert.True(order.isPrint == true);
            // Codes 202 and 200 take the bare order id as data, while code 203 takes a JSON
            // string.
            Assert.Equal(0, Send(202, 900).status);
            Assert.Equal(4, new corecmsfoodordermasterServices().GetById(900L).takeOutStatus);
            Assert.Equal(0, Send(203, JsonConvert.SerializeObject(new { orderId = 900, type = 1 })).status);
            Assert.Equal("订单已取消", Send(200, 900).msg);
            // Cancelling marks the order's detail line with dataType -1.
            Assert.Equal(-1, new corecmsfoodorderdetailServices().Query(p => p.orderId == 900).Single().dataType);
        }

        [Fact]
        public void RepeatedMessageIsDroppedWithoutReply()
        {
            Send(130, new { }, "dup");
            // Status is preset to 7 so any write by the handler would show.
            var again = new FromBodyModel { code = 130, msgId = "dup", status = 7 };
            Assert.False(SignalClientServices.ReceiveMessage(again));
            Assert.Equal(7, again.status);
            Assert.Single(posted);
        }
    }
}
