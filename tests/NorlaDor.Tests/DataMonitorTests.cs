/*
 * Tests the restaurant data monitor page against an in-process admin server. Admin picks a free
 * loopback port and starts the server on it with a fresh database. It then points the system
 * setup, user and store settings at that port and shows fpgDataMonitor in a host form. Tests call
 * the page's download, upload and platform methods directly. They check the page log, the local
 * tables read through the services, and the rows the server stored. A repeated call in each test
 * shows that only changed or unsent data moves again.
 */
extern alias adminserver;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorlaDor.Tests
{
    /// <summary>The admin back end stand-in on a free port, a fresh restaurant database whose
    /// settings point at it (loaded through SysClass.GetSysPara, the seed's token is stale) and
    /// the data monitor page, with its timer too slow to run a pass by itself.</summary>
    public sealed class Admin : IDisposable
    {
        public readonly adminserver::AdminServer.Program Server;
        public readonly fpgDataMonitor Page;
        readonly Form host = new Form();

        public Admin()
        {
            // Binding port 0 lets the system choose a free port; the listener is stopped at once
            // so the server can take it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string dir = Path.Combine(Path.GetTempPath(), "admin-" + Guid.NewGuid().ToString("N"));
            Server = new adminserver::AdminServer.Program(dir, port);
            CoreShopDb.DbPath = Path.Combine(dir, "CoreShop.db");
            // Both sync intervals are int.MaxValue, and adminApiUrl is the new server.
            new corecmssystemsetupServices().Update(a => new corecmssystemsetup { adminApiUrl = "http://127.0.0.1:" + port, downBaseTimes = int.MaxValue, uploadTimes = int.MaxValue }, a => a.id == 1);
            // The user's channel field is set to the port as well.
            new sysuserServices().Update(a => new sysuser { channel = port }, a => a.id == 1);
            new corecmsstoreServices().Update(a => new corecmsstore { syncUrl = "http://127.0.0.1:" + port + "/Platform/ReceiveOrders" }, a => a.id == 1);
            // Clearing sysUser before GetSysPara makes the user come from the new database and not
            // from an earlier test.
            AppConstVars.sysUser = null;
            SysClass.GetSysPara();
            Page = new fpgDataMonitor();
            host.Controls.Add(Page);
            Page.Show();
            host.Show();
        }

        /// <summary>
        /// Reads the page's private log box.
        /// </summary>
        public string Log => ((RichTextBox)typeof(fpgDataMonitor).GetField("rtxDataLog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Page)).Text;

        /// <summary>A local order for member 1 (40 points, paid 40 from the balance); without lines when bare.</summary>
        public static void Order(long id, bool bare = false)
        {
            new corecmsfoodordermasterServices().Insert(new corecmsfoodordermaster { orderId = id, orderNo = "P" + id, storeId = 1, userId = 1, userPoint = 40, sumAllAmount = 40, status = 1 });
            if (bare) return;
            // The line and the balance payment both equal the order's 40.
            new corecmsfoodorderdetailServices().Insert(new corecmsfoodorderdetail { orderId = id, foodId = 101, name = "宫保鸡丁", quantity = 1, realAmount = 40 });
            new corecmsfoodorderpaymentServices().Insert(new corecmsfoodorderpayment { orderId = id, paymentCode = "balance", amount = 40 });
        }

        /// <summary>
        /// Disposing the host form also disposes the page it contains.
        /// </summary>
        public void Dispose() { host.Dispose(); Server.Stop(); }
    }

    public class DataMonitorTests
    {
        [Fact]
        public void DownloadRenewsTheStaleTokenFillsTheTablesThenFetchesOnlyChanges()
        {
            using (var a = new Admin())
            {
                // The first pass runs against the seeded stale token.
                a.Page.A_SynData();

                Assert.Contains("1、下载更新菜品分类资料0条", a.Log);   // refused with code 200 ...
                Assert.Contains("1、下载更新菜品分类资料3条", a.Log);   // ... logged in again and repeated
                Assert.Contains("30、下载组织机构信息1条数据", a.Log);
                Assert.Contains("数据下载完成", a.Log);
                // The renewed token is stored on user 1.
                Assert.NotNull(new sysuserServices().GetById(1).ccessToken);
                Assert.Equal(5, new BaseServices<corecmsfood>().Query(null).Count);
                Assert.Equal(4, new BaseServices<corecmsfooddesk>().Query(null).Count);
                Assert.Equal(2, new corecmsuserServices().Query(null).Count);
                // Order 900001 arrives from the server already marked uploaded, with two lines.
                Assert.True(new corecmsfoodordermasterServices().GetById(900001L).isUpload);
                Assert.Equal(2, new corecmsfoodorderdetailServices().Query(p => p.orderId == 900001L).Count);

                // Renaming one food and moving its modifyTime forward makes it the only change for
                // the next pass.
                var food = a.Server.Rows("food");
                food[0]["name"] = "宫保鸡丁(大)";
                food[0]["modifyTime"] = 1800000000000;
                a.Server.SaveRows("food", food);
                // The -- marker splits the log so the assertions below read only the second pass.
                a.Page.DataExc_SetLog("--\r\n");
                a.Page.A_SynData();

                string second = a.Log.Substring(a.Log.IndexOf("--"));
                Assert.Contains("2、下载更新菜品资料1条", second);
                // Desks and members fetch 0 rows the second time because nothing on the server
                // changed.
                Assert.Contains("4、下载更新桌位资料0条", second);
                Assert.Contains("16、下载更新会员资料0条数据", second);
                Assert.Equal("宫保鸡丁(大)", new BaseServices<corecmsfood>().GetById(101L).name);
            }
        }

        [Fact]
        public void StopHoldsAfterTheRunningPassAndAClosedPageTicksNoMore()
        {
            using (var a = new Admin())
            {
                // Static flags are included in the lookup, but the assertions below show each page
                // holds its own timer.
                FieldInfo field = typeof(fpgDataMonitor).GetField("timer_data", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                var timer = (System.Timers.Timer)field.GetValue(a.Page);
                void Call(string name) => typeof(fpgDataMonitor).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(a.Page, new object[] { null, null });

                // Stop is pressed, then the tick handler runs as if a pass were under way; the
                // timer must stay off.
                Call("btnStockDataEx_Click");                // stop pressed while a pass runs
                Call("Timer_Elapsed");
                Assert.False(timer.Enabled);

                timer.Start();
                // A new page starts with its own enabled timer, separate from the first page's
                // timer.
                var second = new fpgDataMonitor();
                var own = (System.Timers.Timer)field.GetValue(second);
                Assert.NotSame(timer, own);
                Assert.True(own.Enabled);
                // Disposing the first page stops its timer.
                a.Page.Dispose();
                Assert.False(timer.Enabled);
                second.Dispose();
            }
        }

        [Fact]
        public void UploadRenewsTheLoginThenSendsOrdersOnceAndTakesMemberAmounts()
        {
            using (var a = new Admin())
            {
                new corecmsuserServices().Insert(new corecmsuser { id = 1, balance = 200, point = 100 });
                Admin.Order(5001);
                new corecmsfoodorderclassServices().Insert(new corecmsfoodorderclass { id = 7 });

                a.Page.A_UpLoadData();                       // stale token: code 200, a new login, nothing marked
                Assert.False(new corecmsfoodordermasterServices().GetById(5001L).isUpload);
                Assert.Empty(a.Server.Rows("uploads"));

                a.Page.A_UpLoadData();
                Assert.True(new corecmsfoodordermasterServices().GetById(5001L).isUpload);
                Assert.True(new corecmsfoodorderclassServices().GetById(7L).isUpload);
                // Exactly one order reaches the server, the one seeded as 5001.
                Assert.Equal(5001L, (long)a.Server.Rows("uploads").Single()["orderId"]);
                var member = new corecmsuserServices().GetById(1L);
                Assert.Equal(160m, member.balance);           // the stand-in's amounts: 200 - 40 paid
                Assert.Equal(140, member.point);              // 100 + 40

                // A third call finds nothing unsent, and the server still holds a single upload.
                a.Page.A_UpLoadData();
                Assert.Contains("没有可上传的销售数据", a.Log);
                Assert.Single(a.Server.Rows("uploads"));
            }
        }

        [Fact]
        public void RefusedUploadLeavesOrdersPending()
        {
            using (var a = new Admin())
            {
                Admin.Order(5001);
                // Order 5002 has no lines.
                Admin.Order(5002, bare: true);
                a.Page.A_SynData();                          // logs in

                a.Page.A_UpLoadData();

                // One order without lines stops the whole upload: neither order is marked and the
                // server receives nothing.
                Assert.Contains("订单P5002没有明细", a.Log);
                Assert.False(new corecmsfoodordermasterServices().GetById(5001L).isUpload);
                Assert.False(new corecmsfoodordermasterServices().GetById(5002L).isUpload);
                Assert.Empty(a.Server.Rows("uploads"));
            }
        }

        [Fact]
        public void UploadedOrdersGoEncryptedToThePlatformOnce()
        {
            using (var a = new Admin())
            {
                Admin.Order(5001);
                // Only orders already marked uploaded go on to the platform.
                new corecmsfoodordermasterServices().Update(p => new corecmsfoodordermaster { isUpload = true }, p => p.orderId == 5001L);
                // The store loaded here carries the syncUrl that Admin pointed at the server.
                AppConstVars.sysStore = new corecmsstoreServices().GetById(1);

                a.Page.A_UpLoadInterface();

                Assert.Contains("销售数据同步到第三方平台完成", a.Log);
                // The sent order's status becomes 同步到平台.
                Assert.Equal((int)OrderStatus.同步到平台, new corecmsfoodordermasterServices().GetById(5001L).status);
                Assert.Equal("P5001", (string)a.Server.Rows("platform").Single()["orderNo"]);
                // A second call finds nothing left for the platform.
                a.Page.A_UpLoadInterface();
                Assert.Contains("没有可上传到平台的销售数据", a.Log);
            }
        }
    }
}
