/*
 * Tests the print monitor page on a fresh print-task database built by Seed. Get and Call reach
 * the page's private fields and handlers, and Shown reads the list bound to the grid. One test
 * covers paging of failed tasks, newest first, and the desk filter. The other covers reprint,
 * which puts only the ticked tasks back to waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Services;
using Xunit;

namespace NorlaDor.Tests
{
    public class PrintMonitorTests
    {
        const int Failed = (int)GlobalEnumVars.PrintStatus.Failedtoprint, Waiting = (int)GlobalEnumVars.PrintStatus.WaitingforPrinting;

        // 45 failed tasks (15 on each of the tables A1..A3), 10 printed and 5 waiting ones.
        static corecmsprinttaskdetailServices Seed()
        {
            // Each call points CoreShopDb at a new file so tests never see each other's tasks.
            CoreShopDb.DbPath = Path.Combine(Path.GetTempPath(), "coreshop-" + Guid.NewGuid().ToString("N") + ".db");
            var s = new corecmsprinttaskdetailServices();
            // i % 3 spreads the tasks over A1 to A3, and createTime rises one minute per i, so 菜44
            // is the newest failed task.
            for (int i = 0; i < 60; i++)
                s.Insert(new corecmsprinttaskdetail
                {
                    name = "菜" + i, deskName = "A" + (1 + i % 3), orderNo = "NO" + i, billtypeId = 3,
                    printStatus = i < 45 ? Failed : i < 55 ? (int)GlobalEnumVars.PrintStatus.Printed : Waiting,
                    createTime = new DateTime(2024, 5, 1).AddMinutes(i)
                });
            return s;
        }

        static T Get<T>(object page, string field) => (T)page.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
        static void Call(object page, string method) => page.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
        static List<corecmsprinttaskdetail> Shown(fpgPrintMonitor page) => (List<corecmsprinttaskdetail>)Get<BindingSource>(page, "binDetail").DataSource;

        [Fact]
        public void PageShowsFailedTasksFiltersAndPages()
        {
            Seed();
            var page = new fpgPrintMonitor();
            var pager = Get<Sunny.UI.UIPagination>(page, "pgtDataPage");

            // The first page shows 40 of the 45 failed tasks.
            Assert.Equal(40, Shown(page).Count);
            Assert.All(Shown(page), t => Assert.Equal("打印失败", t.printStatusName));
            Assert.Equal("点菜单", Shown(page)[0].billTypeName);
            Assert.Equal(45, pager.TotalCount);
            Assert.Equal("菜44", Shown(page)[0].name); // newest first

            // the pager's next button, clicked
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(pager.Controls.OfType<Button>().First(b => b.Text == ">"), new object[] { EventArgs.Empty });
            // The second page holds the remaining 5.
            Assert.Equal(5, Shown(page).Count);

            // Filtering on A2 leaves 15 tasks, which fit on one page.
            Get<Sunny.UI.UITextBox>(page, "userName").Text = "A2";
            Call(page, "btnGetPrintData_Click");
            Assert.Equal(15, pager.TotalCount);
            Assert.Equal(15, Shown(page).Count);
            Assert.All(Shown(page), t => Assert.Equal("A2", t.deskName));
        }

        [Fact]
        public void ReprintRequeuesOnlyTheTickedTasksAndOnlyTheirStatus()
        {
            var s = Seed();
            var page = new fpgPrintMonitor();
            // The two ticked tasks are the newest failed ones shown first.
            var ticked = Shown(page).Take(2).ToList();
            ticked.ForEach(t => t.Selected = 1);

            Call(page, "addPrint_Click");

            foreach (var t in ticked)
            {
                var row = s.GetById(t.id);
                Assert.Equal(Waiting, row.printStatus);
                Assert.Equal(t.name, row.name);
                // Only the status changes; name and createTime stay as they were.
                Assert.Equal(t.createTime, row.createTime);
            }
            int total = 0;
            s.QueryPageAsync(ref total, 1, 40, Failed, "");
            // 45 failed minus the 2 requeued leaves 43.
            Assert.Equal(43, total);
        }
    }
}
