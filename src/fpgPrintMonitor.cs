/*
 * Shows one page of print task details, filtered by print status and a search text, and lets the
 * user mark rows for reprint or delete all records. The constructor fills the status drop-down
 * before the first query because BindingPrintData casts its selected value to int.
 * BindingPrintData does every reload: it reads mPageIndex and the pager's page size, fills the
 * display names and rebinds the grid. The search button resets mPageIndex to 1, and the pager sets
 * it to the page chosen. Reprint and header-click selection both work on the list that is
 * currently bound.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Sunny.UI;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Services;
using CoreShop.PrintService;
using SqlSugar;
using Yitter.IdGenerator;
using System.Threading;
using System.Timers;



namespace NorlaDor
{
    public partial class fpgPrintMonitor : UIPage
    {
        /// <summary>
        /// One-based page number passed to the query.
        /// </summary>
        private int mPageIndex = 1;
        /// <summary>
        /// The page of rows last loaded and bound to the grid.
        /// </summary>
        private List<corecmsprinttaskdetail> taskdetailSource;

        /// <summary>
        /// Static, so every instance of this page shares it. SavePrintTaskDetail releases it in
        /// finally so that an exception does not leave it held.
        /// </summary>
        public static Mutex mut_pos = new Mutex();
        private static System.Timers.Timer timer_prin = null;
        private int iTime_prin = 0;

        public fpgPrintMonitor()
        {
            InitializeComponent();
            // Must run before BindingPrintData, which reads printStatus.SelectedValue.
            LoadComboxData();
            BindingPrintData();
        }

        /// <summary>
        /// Turns the timer off while the handler runs and back on in finally. The counter cycles 1,
        /// 2, 3, 0: from 3 it becomes 4, which is above 3, so it resets to 0.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                timer_prin.Enabled = false;
                iTime_prin++;

                if (iTime_prin > 3)
                {
                    iTime_prin = 0;
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {
                timer_prin.Enabled = true;
            }
        }


        public void TransferTaskData()
        {

        }

        public void SavePrintTaskDetail(long batchId, int billTypeId, int printschemeId)
        {
            mut_pos.WaitOne();
            try
            {
            }
            catch (Exception ex)
            {
            }
            finally
            {
                mut_pos.ReleaseMutex();
            }
        }

        private void LoadComboxData()
        {

            printStatus.Items.Clear();

            // Sorted by value so the statuses are listed in numeric order.
            List<EnumEntity> printStateEntities = EnumHelper.EnumToList<GlobalEnumVars.PrintStatus>().OrderBy(p => p.value).ToList();
            printStatus.DataSource = printStateEntities;

            printStatus.DisplayMember = "description";
            printStatus.ValueMember = "value";
            // The page opens showing failed print jobs.
            if (printStateEntities.Count > 0)
                printStatus.SelectedValue = (int)GlobalEnumVars.PrintStatus.Failedtoprint;

        }

        private void BindingPrintData()
        {
            var _printState = (int)printStatus.SelectedValue;
            string _userName = userName.Text;

            int totalCount = 0;
            // totalCount is filled by ref with the number of all matching rows for the pager,
            // while the returned list holds only one page.
            taskdetailSource = (new corecmsprinttaskdetailServices()).QueryPageAsync(ref totalCount, mPageIndex, pgtDataPage.PageSize, _printState, _userName);

            foreach (var item in taskdetailSource)
            {
                // Maps the numeric status and bill type codes to their enum descriptions for the
                // display columns.
                item.printStatusName = CoreShop.Library.EnumHelper.GetDescByValue<GlobalEnumVars.PrintStatus>(item.printStatus);
                item.billTypeName = CoreShop.Library.EnumHelper.GetDescByValue<GlobalEnumVars.PrintbillType>(item.billtypeId);
            }

            pgtDataPage.TotalCount = totalCount;
            dgvTaskDetailList.AutoGenerateColumns = false;

            // Designer columns are bound by DataPropertyName, so with AutoGenerateColumns off no
            // extra columns appear.
            binDetail.DataSource = taskdetailSource;
            dgvTaskDetailList.DataSource = binDetail;
        }


        private void btnGetPrintData_Click(object sender, EventArgs e)
        {
            mPageIndex = 1;
            BindingPrintData();
        }


        private void addPrint_Click(object sender, EventArgs e)
        {
            var source = binDetail.DataSource as List<corecmsprinttaskdetail>;
            YitIdHelper.NextId();
            // The Selected column stores 1 and 0, so only rows equal to 1 count. A null value
            // counts as unchecked.
            List<long> taskIds = (from p in source where p.Selected.GetValueOrDefault() == 1 select p.id).ToList();
            if (taskIds.Count > 0)
            {
                // One update sets all chosen ids back to waiting for printing.
                bool modDetail = (new corecmsprinttaskdetailServices()).Update(p => new corecmsprinttaskdetail { printStatus = (int)GlobalEnumVars.PrintStatus.WaitingforPrinting }, p => taskIds.Contains(p.id));
                if (modDetail)
                    ShowInfoTip($@"补打提交成功。", 1000);
                else
                    UIMessageBox.Show("保存打印数据状态失败，无法打印", "出错:", UIStyle.Green, UIMessageBoxButtons.OK, true, true);
            }
            else
                UIMessageBox.Show("没有选择要补打的数据", "提示:", UIStyle.Green, UIMessageBoxButtons.OK, true, true);
        }

        private void pgtDataPage_PageChanged(object sender, object pagingSource, int pageIndex, int count)
        {
            mPageIndex = pageIndex;
            BindingPrintData();
        }


        #region 串口打印新加功能测试

        private void btnGetPrintTask_Click(object sender, EventArgs e)
        {
        }
        #endregion

        private void fpgPrintMonitor_ReceiveParams(object sender, UIPageParamsArgs e)
        {

        }

        private void btnClearData_Click(object sender, EventArgs e)
        {
            // Deletes every record with an id above 0, then reloads the current page.
            if (!ShowAskDialog("确认要删除当前所有打印数据吗？"))
                return;

            (new corecmsprinttaskdetailServices()).Delete(p => p.id > 0);
            BindingPrintData();
        }

        private void dgvprinttaskdetailList_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgvTaskDetailList.Rows.Count == 0)
                return;

            if (dgvTaskDetailList.Columns[e.ColumnIndex].Name == "Selected")
            {
                int tempChose = 0;
                // Toggles by the first row: if it is unchecked, all rows become 1, otherwise all
                // become 0. For example, when the first row is checked, clicking the header clears
                // every row.
                int currentChose = CommFunc.ConvertToInt32(dgvTaskDetailList.Rows[0].Cells[e.ColumnIndex].Value);
                if (currentChose == 0)
                    tempChose = 1;

                for (int i = 0; i < dgvTaskDetailList.Rows.Count; i++)
                {
                    foreach (var xm in taskdetailSource)
                    {
                        dgvTaskDetailList.Rows[i].Cells[e.ColumnIndex].Value = tempChose;
                    }
                }
            }

        }

    }
}
