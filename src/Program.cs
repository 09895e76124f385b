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
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }
}
