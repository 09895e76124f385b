using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    /// <summary>
    /// The console started as Program.Main does, its menu items and the VelleRa watch (one form: the
    /// tick timer is static and bound to the first form that loads).
    /// </summary>
    public class ConsoleTests
    {
        static T Get<T>(object f, string name)
        {
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(f);
        }

        static void Click(frmMain f, string handler)
        {
            typeof(frmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, null });
        }

        static bool Pump(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        [Fact]
        public void StartsHiddenLogsMenusWorkAndClosesWithoutVelleRa()
        {
            TestDb.Create();
            TestDb.Exec("update t_SystemUrl set FUrl = 'http://127.0.0.1:9/' where FDataType = 2");
            frmMain f = new frmMain();
            RichTextBox log = Get<RichTextBox>(f, "richTextBox1");
            f.Show();

            // start: hidden to the tray, logged, the sync against a server that is not there logs and ends
            Assert.True(Pump(() => Get<Label>(f, "lbl_msg").Text.StartsWith("同步数据完成"), 60));
            Assert.False(f.Visible);
            Assert.Contains("开始启动数据控制台", log.Text);
            Assert.Contains("出错", log.Text);
            Assert.False(SysVar.SynDataFlag);

            Click(f, "tsm_hosturl_Click");
            Assert.Contains("http://127.0.0.1:9/Interfaces/POSWebServiceEx.asmx?wsdl", log.Text);
            Assert.Contains("http://127.0.0.1:8080/interfaces/POSWebServiceVip.asmx", log.Text);
            Assert.Contains("http://127.0.0.1:8080/files/", log.Text);
            Assert.Contains("不接入", log.Text);

            Click(f, "setQuatatia_Click");
            Assert.Equal("http://erp.retailcloud-b.example/", TestDb.Scalar("select FUrl from t_SystemUrl where FDataType = 2"));
            Assert.Contains("http://erp.retailcloud-b.example/Interfaces/POSWebServiceEx.asmx?wsdl", log.Text);

            Click(f, "tsm_clearmsg_Click");
            Assert.Equal("", log.Text);

            ToolStripMenuItem star = Get<ToolStripMenuItem>(f, "tsm_star"), stop = Get<ToolStripMenuItem>(f, "tsm_stop");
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

            // the watch: no process named VelleRa, so the console closes itself
            if (Process.GetProcessesByName("VelleRa").Length == 0)
            {
                SysVar.FCheckVelleRa = 1;
                Get<System.Timers.Timer>(null, "timer1").Start();
                Assert.True(Pump(() => f.IsDisposed, 10));
            }
            Get<System.Timers.Timer>(null, "timer1").Stop();
            SysVar.FCheckVelleRa = 10;
        }
    }
}
