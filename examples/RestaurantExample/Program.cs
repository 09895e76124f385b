using System;
using System.Windows.Forms;
using NorlaDor;
using Sunny.UI;

namespace RestaurantExample
{
    /// <summary>Hosts the restaurant pages the way their main frame does: each page in a tab of
    /// one window, against the restaurant database data/CoreShop.db beside the program.</summary>
    public class RestaurantFrame : Form
    {
        public readonly TabControl Tabs = new TabControl { Dock = DockStyle.Fill };

        public RestaurantFrame()
        {
            Text = "餐饮前台";
            ClientSize = new System.Drawing.Size(1120, 680);
            Controls.Add(Tabs);
            AddPage(new fpgPrintMonitor(), "打印监控");
            // the logged-in user and the settings (sync periods, back end) the data monitor's timer reads
            SysClass.GetSysPara();
            AddPage(new fpgDataMonitor(), "数据监控");
            // A page that is brought up receives its parameters; the data monitor then syncs at once.
            Tabs.SelectedIndexChanged += (s, e) => ((UIPage)Tabs.SelectedTab.Controls[0]).RaiseReceiveParams(this, Tabs.SelectedTab.Text);
        }

        public void AddPage(UIPage page, string title)
        {
            var tab = new TabPage(title);
            page.Dock = DockStyle.Fill;
            tab.Controls.Add(page);
            Tabs.TabPages.Add(tab);
            page.Show();
        }

        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                Waiter.Deliver(args[0]);
                return;
            }
            Application.EnableVisualStyles();
            Application.Run(new RestaurantFrame());
        }
    }
}
