/*
 * Pulls base data from the cloud backend into the local SQLite database. A_SynData checks the
 * service status, then fetches each data type in a fixed order and hands it to SetPosBase, which
 * dispatches by type to a save method. Progress and log text go out through the events, and a
 * failed type is logged without stopping the rest. SetPosBase_MemberAmt writes member balances in
 * one transaction. SetVelleRaHandle posts a window message to running VelleRa processes.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace NorlaDor
{
    partial class PosDataExchange
    {
        /// <summary>
        /// Each event is checked for null before every raise, so none needs a subscriber.
        /// </summary>
        public event setLog SetLog;
        public event setProgress SetProgress;
        public event setProgressMax SetProgressMax;
        public event clearProgress ClearProgress;

        /// <summary>
        /// 押金单上传与AI图片同步分属不同实例,共用此互斥量串行执行
        /// </summary>
        public static Mutex mut_pos = new Mutex();

        /// <summary>
        /// Win32 PostMessage queues the message and returns without waiting for the target window
        /// to handle it.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// 通知收银程序VelleRa(如0x90F0:更新本地商品图片)
        /// </summary>
        private void SetVelleRaHandle(int msg)
        {
            try
            {
                foreach (Process p in Process.GetProcessesByName("VelleRa"))
                {
                    // Processes without a main window are skipped.
                    if (p.MainWindowHandle != IntPtr.Zero) PostMessage(p.MainWindowHandle, msg, 0, 0);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown to the caller.
                CommonFun.WriteTxtLog("SetVelleRaHandle_Err:" + ex.Message);
            }
        }

        /// <summary>
        /// 下载会员余额: T0 {FMemberID, FAmount, FPoint}, T1 {FLastTime}
        /// </summary>
        private bool SetPosBase_MemberAmt(DataSet ds, int hDataType)
        {
            bool bRst = false;
            DataTable dtData = ds.Tables[0];
            // An empty balance table returns true without touching local data or Tables[1].
            if (dtData.Rows.Count == 0) return true;

            SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
            conn.Open();
            SQLiteTransaction tran = conn.BeginTransaction();
            try
            {
                foreach (DataRow dr in dtData.Rows)
                {
                    // A row whose FMemberID matches no VIP_InterID updates nothing and raises no
                    // error.
                    SQLiteCommand cmd = new SQLiteCommand("update VIP_UserInfo set FAmount=@FAmount,FPoint=@FPoint where VIP_InterID=@FMemberID", conn, tran);
                    cmd.Parameters.Add("@FAmount", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FAmount"]);
                    cmd.Parameters.Add("@FPoint", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPoint"]);
                    cmd.Parameters.Add("@FMemberID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FMemberID"]);
                    cmd.ExecuteNonQuery();
                }
                tran.Commit();
                bRst = true;
            }
            catch (Exception ex)
            {
                // After a rollback, none of the rows are applied, bRst stays false and Tables[1]
                // is not processed.
                tran.Rollback();
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载会员余额异常:" + ex.Message + "\r\n");
            }
            finally
            {
                conn.Close();
            }

            // Runs only after a commit and when the second table has rows. It passes that table to
            // SetDataExchange together with the highest local member id.
            if (bRst && ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
            {
                DataTable dt = DataHelperLocal.GetDataTable("Select Max(VIP_InterID) as FLastID from VIP_UserInfo");
                bRst = SysDataService.SetDataExchange(ds.Tables[1], dt, hDataType);
            }
            return bRst;
        }

        /// <summary>
        /// 下载云后台基础资料: 按数据类型逐项下载并交给各自的保存方法
        /// </summary>
        public void A_SynData()
        {
            // Types are fetched in this array order, not by number: type 19 comes first and 18
            // last. Each of the 20 values has a case in SetPosBase.
            int[] types = { 19, 5, 3, 4, 6, 2, 1, 11, 7, 8, 9, 10, 12, 13, 14, 15, 16, 17, 24, 18 };
            try
            {
                SysWcfService.GetWSStatus();
                // Returning early here still runs the finally block, so progress is cleared and
                // SynDataFlag reset.
                if (!SysVar.sWSStatus) return;
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载基础资料开始\r\n");
                if (SetProgressMax != null) SetProgressMax(types.Length);
                for (int i = 0; i < types.Length; i++)
                {
                    int id = types[i];
                    try
                    {
                        DataSet ds = SysWcfService.GetPosBaseInfoDs(id, 0);
                        if (ds != null)
                        {
                            // The logged count is the first table's row count, or 0 when the set
                            // has no tables.
                            if (SetLog != null) SetLog(DateTime.Now.ToString() + string.Format("  下载数据类型{0}:{1}条记录\r\n", id, ds.Tables.Count > 0 ? ds.Tables[0].Rows.Count : 0));
                            SetPosBase(ds, id);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (SetLog != null) SetLog(DateTime.Now.ToString() + string.Format("  下载数据类型{0}出错:{1}\r\n", id, ex.Message));
                    }
                    // Progress advances even when a type failed or returned null.
                    if (SetProgress != null) SetProgress(i + 1);
                }
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载基础资料完成\r\n");
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载基础资料出错:" + ex.Message + "\r\n");
            }
            finally
            {
                if (ClearProgress != null) ClearProgress();
                // SynDataFlag is reset on every way out of the method.
                SysVar.SynDataFlag = false;
            }
        }

        private void SetPosBase(DataSet ds, int id)
        {
            switch (id)
            {
                // Type 1 also runs the goods class check after saving the goods.
                case 1: SetPosPage_Goods(ds, id, false); SetPosBase_GoodsClassCheck(); break;
                case 2: SetPosBase_GoodsClass(ds, id, false); break;
                case 3: SetPosBase_User(ds, id); break;
                case 4: SetPosBase_UserRight(ds, id); break;
                case 5: SetPosBase_Stock(ds, id); break;
                case 6: SetPosBase_Employee(ds, id); break;
                case 7: SetPosPage_AdjPrice(ds, id); break;
                case 8: SetPosPage_AdjPoint(ds, id); break;
                case 9: SetPosPage_SalesProm(ds, id); break;
                case 10: SetPosBase_MemberDepositGive(ds, id); break;
                case 11: SetPosBase_GoodsBrand(ds, id); break;
                case 12: SetPosBase_BaseShare(ds, id); break;
                case 13: SetPosBase_MemberTimeGive(ds, id); break;
                case 14: SetPosBase_Time(ds, id); break;
                case 15: SetPosBase_TimeGoods(ds, id); break;
                case 16: SetGoodsGroup(ds, id); break;
                case 17: SetMemberGroup(ds, id); break;
                case 18: SetPosBase_GoodsImg(ds, id); break;
                case 19: SetPosBase_Parameter(ds, id); break;
                case 24: SetPosBase_Sql(ds, id); break;
            }
        }
    }
}
