using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    /// <summary>
    /// AI recognition start against the local service stand-in (stubs/ai, on a free port) and the
    /// craft_cata stand-in, which finds that service through AI_SERVICE_PORT.
    /// </summary>
    public class AiTests
    {
        static Process StartService()
        {
            // Port 0 makes the OS pick a free port; the listener is stopped at once so the service
            // process can bind that same number.
            TcpListener l = new TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "AiService.exe");
            Process p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false });
            // Tries a TCP connect up to 100 times, 100 ms apart; if the service never answers the
            // loop just ends and the assertions fail later.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { Thread.Sleep(100); }
            }
            Environment.SetEnvironmentVariable("AI_SERVICE_PORT", port.ToString());
            frmMain.url = "http://127.0.0.1:" + port;
            return p;
        }

        static frmMain NewForm()
        {
            TestDb.Create();
            TestDb.Exec("update t_SystemPara set FAI_Type = 2");
            SysClass.GetSysPara(null);
            frmMain f = new frmMain();
            // Reading Handle creates the window handles of the form and its log box before
            // AI_Start writes to them.
            _ = f.Handle;
            _ = Find<Control>(f, "richTextBox1").Handle;
            return f;
        }

        static T Find<T>(frmMain f, string name)
        {
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(f);
        }

        [Fact]
        public void AiStartConnectsIsRefusedActivationShowsTheCameraAndPlacesTheShortcuts()
        {
            // A fresh temp folder per run stands in for the desktop; the startup shortcut is
            // deleted first so the Exists check proves this run wrote it.
            string desktop = Path.Combine(Path.GetTempPath(), "desktop-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            string startup = Path.Combine(Environment.CurrentDirectory, "商琦云数据控制台.lnk");
            File.Delete(startup);
            Process service = StartService();
            try
            {
                frmMain f = NewForm();
                typeof(frmMain).GetMethod("AI_Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);

                Assert.Equal("已连接", Find<Label>(f, "label4").Text);
                Assert.Equal("激活失败", Find<Label>(f, "label8").Text);
                Assert.Equal(320, f.picGoods.Image.Width);
                Assert.True(Find<ToolStripMenuItem>(f, "tsm_AutoRun").Checked);
                Assert.Contains("NorlaDor.exe", File.ReadAllText(Path.Combine(desktop, "商琦云数据控制台.lnk")));
                Assert.True(File.Exists(startup));
                Assert.Contains("开始启动AI智能识别系统成功", Find<Control>(f, "richTextBox1").Text);
            }
            finally
            {
                service.Kill();
                File.Delete(startup);
            }
        }
    }
}
