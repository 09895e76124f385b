/*
 * Starts the Windows Forms data console on frmMain and ends the whole process once that form
 * closes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("NorlaDor.Tests")]
[assembly: InternalsVisibleTo("RestaurantExample")]

namespace NorlaDor
{
    static class Program
    {
        /// <summary>
        /// 数据控制台入口
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before any form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
            // 主窗体关闭即结束进程(Mono下退出时的终结器会等待X11事件而不返回)
            Environment.Exit(0);
        }
    }
}
