/*
 * Drives the console form frmMain through reflection. Get reads private fields, Click runs menu
 * handlers, and Pump keeps the message loop running until a condition holds or time runs out.
 * Start stops and clears the static timer1, shows a new form and waits for its first sync to
 * report completion. AnswerOk closes every message box a handler opens and returns their texts, so
 * handlers that block on a dialog can run unattended. The tests cover the tray start, the URL and
 * start/stop menu items, the exit and the watch, the time-card check, file download prompts and
 * the refetch of goods images.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    /// <summary>
    /// The console started as Program.Main does, its menu items and the VelleRa watch. The tick
    /// timer is static and bound to the first form that loads, so each test gives its form its own.
    /// </summary>
    public class ConsoleTests
    {
        /// <summary>
        /// The static flag lets the same helper read timer1 with a null instance.
        /// </summary>
        static T Get<T>(object f, string name)
        {
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(f);
        }

        /// <summary>
        /// Handlers are called with a null sender and null event args.
        /// </summary>
        static void Click(frmMain f, string handler)
        {
            typeof(frmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, null });
        }

        /// <summary>
        /// Returns the last check, so a condition that turns true on the final pass still counts.
        /// Pump(() =&gt; false, n) is a plain n-second wait that keeps processing messages.
        /// </summary>
        static bool Pump(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                // DoEvents lets form timers and queued UI updates run on this thread while the
                // test waits.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        static frmMain Start()
        {
            // Stopping the old timer before clearing the field keeps it from ticking against an
            // earlier test's form after nothing refers to it.
            FieldInfo timer = typeof(frmMain).GetField("timer1", BindingFlags.NonPublic | BindingFlags.Static);
            (timer.GetValue(null) as System.Timers.Timer)?.Stop();
            timer.SetValue(null, null);
            frmMain f = new frmMain();
            f.Show();
            // The label starting with 同步数据完成 is the sign that the first sync after load has ended;
            // the wait is capped at 60 seconds.
            Assert.True(Pump(() => Get<Label>(f, "lbl_msg").Text.StartsWith("同步数据完成"), 60));
            return f;
        }

        /// <summary>Runs a handler, answering each message box it opens with OK; the boxes' texts.</summary>
        static List<string> AnswerOk(Action handler)
        {
            List<string> texts = new List<string>();
            // A WinForms timer ticks on the UI thread, so it still fires while the handler sits in
            // a message box's modal loop.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                // ToList copies the matches first, because setting DialogResult closes a box and
                // changes Application.OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(x => x.GetType().Name == "MessageBoxForm").ToList())
                {
                    // Reads the box's private text field before closing it.
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.DialogResult = DialogResult.OK;
                }
            };
            t.Start();
            // The timer is disposed even when the handler throws, so it cannot answer boxes in a
            // later test.
            try { handler(); } finally { t.Dispose(); }
            return texts;
        }

        [Fact]
        public void StartsHiddenLogsMenusWorkAndClosesWithoutVelleRa()
        {
            TestDb.Create();
            // Port 9 on the loopback has no service, so the first sync fails and logs an error.
            TestDb.Exec("update t_SystemUrl set FUrl = 'http://127.0.0.1:9/' where FDataType = 2");
            // start: hidden to the tray, logged, the sync against a server that is not there logs and ends
            frmMain f = Start();
            RichTextBox log = Get<RichTextBox>(f, "richTextBox1");
            Assert.False(f.Visible);
            Assert.Contains("开始启动数据控制台", log.Text);
            Assert.Contains("出错", log.Text);
            // SynDataFlag is false again after the failed sync.
            Assert.False(SysVar.SynDataFlag);

            // Only the web-service address follows the changed base URL; the member and file
            // addresses keep their seeded port 8080.
            Click(f, "tsm_hosturl_Click");
            Assert.Contains("http://127.0.0.1:9/Interfaces/POSWebServiceEx.asmx?wsdl", log.Text);
            Assert.Contains("http://127.0.0.1:8080/interfaces/POSWebServiceVip.asmx", log.Text);
            Assert.Contains("http://127.0.0.1:8080/files/", log.Text);
            Assert.Contains("不接入", log.Text);

            // setQuatatia stores a new base URL in t_SystemUrl, and the logged service address is
            // rebuilt from it.
            Click(f, "setQuatatia_Click");
            Assert.Equal("http://erp.retailcloud-b.example/", TestDb.Scalar("select FUrl from t_SystemUrl where FDataType = 2"));
            Assert.Contains("http://erp.retailcloud-b.example/Interfaces/POSWebServiceEx.asmx?wsdl", log.Text);

            Click(f, "tsm_clearmsg_Click");
            Assert.Equal("", log.Text);

            ToolStripMenuItem star = Get<ToolStripMenuItem>(f, "tsm_star"), stop = Get<ToolStripMenuItem>(f, "tsm_stop");
            // Stop disables itself and enables Start; Start does the reverse and runs a sync,
            // which the label reports.
            Click(f, "tsm_stop_Click");
            Assert.True(star.Enabled && !stop.Enabled);
            Get<Label>(f, "lbl_msg").Text = "";
            Click(f, "tsm_star_Click");
            Assert.True(!star.Enabled && stop.Enabled);
            Assert.True(Pump(() => Get<Label>(f, "lbl_msg").Text.StartsWith("同步数据完成"), 60));
            Pump(() => false, 1);

            // 退出 while the timed sync runs only hides; the tray item shows the window again
            Click(f, "tsUp_Click");
            Assert.True(f.Visible);
            Click(f, "btExit_Click");
            Assert.False(f.Visible || f.IsDisposed);

            // 停止 while the sync still runs: the timed jobs stay stopped
            Get<Label>(f, "lbl_msg").Text = "";
            Click(f, "tsm_star_Click");
            Click(f, "tsm_stop_Click");
            Assert.True(Pump(() => Get<Label>(f, "lbl_msg").Text.StartsWith("同步数据完成"), 60));
            // timer1 stays off even after the sync that was running when stop was pressed has
            // finished.
            Assert.False(Get<System.Timers.Timer>(null, "timer1").Enabled);

            // the watch: no process named VelleRa, so the console closes itself
            if (Process.GetProcessesByName("VelleRa").Length == 0)
            {
                // With FCheckVelleRa at 1 and timer1 running, the form has ten seconds to dispose
                // itself.
                SysVar.FCheckVelleRa = 1;
                Get<System.Timers.Timer>(null, "timer1").Start();
                Assert.True(Pump(() => f.IsDisposed, 10));
            }
            Get<System.Timers.Timer>(null, "timer1").Stop();
            // Puts FCheckVelleRa back to 10, because SysVar is static and other tests use it.
            SysVar.FCheckVelleRa = 10;
        }

        [Fact]
        public void CheckTimeCardsCopiesTheDetailOfTheServersParentRow()
        {
            using (Cloud c = new Cloud())
            {
                // Server row 1 gets detail 77. Locally, row 5 links to server row 1 with detail 0,
                // row 6 links to server row 9 and row 7 has no link.
                c.Sql("update t_MemberTimeTotal set FDetailID = 77 where FEntryID = 1");
                TestDb.Exec("insert into t_MemberTimeTotal (FEntryID, FDetailID, FHeaQ_EntryID) values (5, 0, 1), (6, 3, 9), (7, 4, 0)");
                frmMain f = new frmMain();

                Assert.Equal(new[] { "检验完成。" }, AnswerOk(() => Click(f, "tsm_checktotal_Click")));
                // Only row 5 changes, to 77. Row 6 keeps 3 and row 7 keeps 4.
                Assert.Equal("77,3,4", string.Join(",", new[] { 5, 6, 7 }.Select(id => TestDb.Scalar("select FDetailID from t_MemberTimeTotal where FEntryID = " + id))));
                // The bar ends at 2 with three local rows, two of which carry a server id.
                Assert.Equal(2, Get<ProgressBar>(f, "progressBar1").Value);
                f.Dispose();
            }
        }

        [Fact]
        public void TheMenuDownloadPromptsOnceItsFilesAreInAndNotAfterAFailedList()
        {
            using (Cloud c = new Cloud())
            {
                // The update folder for VelleRa20 holds one file and an UpdateListEx.xml listing
                // it.
                string soft = Path.Combine(c.Dir, "update", "VelleRa20");
                Directory.CreateDirectory(soft);
                File.WriteAllText(Path.Combine(soft, "a.txt"), "A");
                File.WriteAllText(Path.Combine(soft, "UpdateListEx.xml"), "<AutoUpdater><Files><File Name=\"a.txt\" Ver=\"1.0\" Path=\"\" /></Files></AutoUpdater>");
                frmMain f = Start();
                SysVar.updateUrl = "http://127.0.0.1:" + c.Port + "/update";
                SysVar.softName = "VelleRa20";
                SysVar.mDownLoadPath = Path.Combine(c.Dir, "DownLoad");
                // The first download is done once this timer stops, and the test waits for that.
                System.Windows.Forms.Timer check = Get<System.Windows.Forms.Timer>(f, "timer_checkfiles");

                // One box asks to confirm the upgrade once the listed file is downloaded.
                Assert.Equal(new[] { "已下载完成，确认升级吗？" }, AnswerOk(() => { Click(f, "tsm_downfile_Click"); Pump(() => !check.Enabled, 20); }));
                SysVar.softName = "Missing";
                // No list is served for this soft name, so no box opens within three seconds.
                Assert.Empty(AnswerOk(() => { Click(f, "tsm_downfile_Click"); Pump(() => false, 3); }));
                // Both timers are stopped before disposal so neither ticks against a disposed
                // form.
                check.Stop();
                Get<System.Timers.Timer>(null, "timer1").Stop();
                f.Dispose();
            }
        }

        [Fact]
        public void ClearingTheImageRecordFetchesTheImagesAgainAfterTheSecondOk()
        {
            using (Cloud c = new Cloud())
            {
                // The first sync fetches the served image; deleting it afterwards means only a new
                // fetch can bring it back.
                string image = c.ServeImage();
                frmMain f = Start();
                File.Delete(image);
                Get<Label>(f, "lbl_msg").Text = "";

                Assert.Equal(2, AnswerOk(() => Click(f, "tsm_ClearGoodsImg_Click")).Count);
                Assert.True(Pump(() => Get<Label>(f, "lbl_msg").Text.StartsWith("同步数据完成"), 60));
                // The file exists again after the sync that follows the two OK answers.
                Assert.True(File.Exists(image));
                Get<System.Timers.Timer>(null, "timer1").Stop();
                f.Dispose();
            }
        }
    }
}
