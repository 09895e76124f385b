/*
 * Sends point-of-sale data from the local SQLite database to remote services and writes the
 * server's answers back, so that rows already accepted are not sent again. The data covers shifts,
 * receipts with their lines and payments, shift closings, member deposit reversals,
 * time-consumption entries and product photos. The public entry points A_UpLoadDataBill,
 * A_UpLoadData, A_UpLoadDeposite and A_SynGoodsImg run the private steps in a fixed order.
 * A_UpPosDataOn and A_SetDpOrderUndo share SysVar.bUploadFlag as a busy flag, and the deposit and
 * image jobs wait on the mut_pos mutex. SetPosBase_Parameter applies server exchange settings to
 * t_SystemPara and SysVar.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Web;
using Newtonsoft.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


namespace NorlaDor
{
    partial class PosDataExchange
    {
        #region 使用本地中间数据库交换数据
        /// <summary>
        /// 参数设置的表中的所有字段
        /// </summary>
        /// <param name="ds">传入的DataSet</param>
        /// <param name="hDataType">1：下载更新数据库结构时，其他情况时为0</param>
        /// <returns></returns>
        private bool SetPosBase_Parameter(DataSet ds, int hDataType)
        {
            // Stays false unless the commit below is reached; both early returns report true
            // without touching the database.
            bool result = false;

            DataTable SrcData = ds.Tables[0];
            // An empty settings table counts as success and changes nothing.
            if (SrcData.Rows.Count == 0) return true;
            // Only raises the stored upgrade number: with a local 5 and a server 7 it becomes 7,
            // while a server 3 leaves 5. This check runs before the host date test, so it applies
            // even when nothing else is updated.
            if (CommonFun.ConvertToInt64(SrcData.Rows[0]["FPosVerUpgrade"]) > SysVar.FPosVerUpgrade)//如果有前台版本更新
            {
                SysVar.FPosVerUpgrade = CommonFun.ConvertToInt64(SrcData.Rows[0]["FPosVerUpgrade"]);
            }
            // The host date works as a change marker: when it equals the value already held, the
            // table and the interval fields are left as they are.
            if (CommonFun.ConvertToString(SrcData.Rows[0]["FHostDate"]).Equals(SysVar.FHostDate)) //"系统日期一样不需要初始化"
                return true;
            else
            {
                // Set before the write so SysVar reflects the new date while the update runs; the
                // catch below clears it on failure.
                SysVar.FHostDate = CommonFun.ConvertToString(SrcData.Rows[0]["FHostDate"]);
                SQLiteConnection SQLCon = new SQLiteConnection(SysVar.sLocalCon);
                SQLCon.Open();
                SQLiteTransaction SQLTran = SQLCon.BeginTransaction();
                try
                {
                    // The statement has no WHERE clause, so every row of t_SystemPara is
                    // overwritten; with several source rows, the last one's values remain.
                    string sqlDetail = @"update t_SystemPara set FDownBaseTime=@FDownBaseTime,FUpPosDataTime=@FUpPosDataTime,
                                FUpDepositTime=@FUpDepositTime,FDownFileTime=@FDownFileTime,FHostDate=@FHostDate";
                    foreach (DataRow rw in SrcData.Rows)
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = SQLCon;
                        cmd.Transaction = SQLTran;

                        cmd.CommandText = sqlDetail;
                        cmd.Parameters.Add("@FDownBaseTime", DbType.Int32).Value = CommonFun.ConvertToInt(rw["FDownBaseTime"]);
                        cmd.Parameters.Add("@FUpPosDataTime", DbType.Int32).Value = CommonFun.ConvertToInt(rw["FUpPosDataTime"]);
                        cmd.Parameters.Add("@FUpDepositTime", DbType.Int32).Value = CommonFun.ConvertToInt(rw["FUpDepositTime"]);
                        cmd.Parameters.Add("@FDownFileTime", DbType.Int32).Value = CommonFun.ConvertToInt(rw["FDownFileTime"]);
                        cmd.Parameters.Add("@FHostDate", DbType.String).Value = CommonFun.ConvertToString(rw["FHostDate"]);
                        // In ADO.NET a CommandTimeout of 0 means no time limit for the statement.
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();

                        // The table keeps the raw number, while SysVar gets it times 60, e.g. 5
                        // becomes 300. These assignments happen before the commit, so a rollback
                        // in the catch does not undo them.
                        SysVar.FDownBaseTime = CommonFun.ConvertToInt(rw["FDownBaseTime"]) * 60;
                        SysVar.FUpPosDataTime = CommonFun.ConvertToInt(rw["FUpPosDataTime"]) * 60;
                        SysVar.FUpDepositTime = CommonFun.ConvertToInt(rw["FUpDepositTime"]) * 60;
                        SysVar.FDownFileTime = CommonFun.ConvertToInt(rw["FDownFileTime"]) * 60;
                    }
                    // Commits only after every row has been written, so either all rows change or
                    // none do.
                    SQLTran.Commit();
                    result = true;
                }
                catch (Exception err)
                {
                    if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "下载交换设置参数异常:" + err.Message);
                    SQLTran.Rollback();
                    // Forgets the new host date, so the next download applies the settings again.
                    SysVar.FHostDate = "";
                }
                finally
                {
                    // Runs on both success and failure, so the connection opened above is always
                    // closed.
                    SQLCon.Close();
                    SQLCon = null;
                }
                return result;
            }
        }
        #endregion
        #region 交换前台零售数据
        /// <summary>
        /// 交换前台零售数据
        /// </summary>
        public void A_UpLoadDataBill()
        {
            try
            {
                // The step reads SysVar.sWSStatus right after GetWSStatus; when it is false
                // nothing is uploaded, yet the finally still clears FUpPosData.
                SysWcfService.GetWSStatus();
                if (!SysVar.sWSStatus) return;

                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  上传前台零售数据开始\r\n");
                // Shifts go first because A_UpPosDataOn only selects receipts whose shift row
                // already has K_UpBz = 1.
                A_UpPosClass();
                A_UpPosDataOn(false);
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  上传前台零售数据完成\r\n");
            }
            catch { }
            finally { SysVar.FUpPosData = false; }
        }

        /// <summary>
        /// 交换零售数据
        /// </summary>
        public void A_UpLoadData()
        {
            try
            {
                // Any exception from the steps is swallowed, and FUpPosData is cleared in every
                // case, including the early return.
                SysWcfService.GetWSStatus();
                if (!SysVar.sWSStatus) return;

                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  上传零售数据\r\n");
                A_UpPosClass();
                // A_UpPosDataOff runs both before and after A_UpPosDataOn: the second run picks up
                // receipts that A_UpPosDataOn just marked with FUpLoadFlag = 1 but left at K_UpBz
                // = 0 because the server returned no id.
                A_UpPosDataOff();
                A_UpPosDataOn(false);
                A_UpPosDataOff();
                // Shift closings and deposit reversals come last. A_SetDpOrderUndo checks the same
                // bUploadFlag as A_UpPosDataOn, which has cleared it in its finally by then.
                A_UpPosClassOffWord();
                A_SetDpOrderUndo(false);
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  上传零售数据完成\r\n");
            }
            catch { }
            finally { SysVar.FUpPosData = false; }
        }

        //上传班次数据
        private bool A_UpPosClass()
        {
            try
            {
                // Any exception is logged and turned into false instead of stopping the calling
                // sequence.
                return SysDataService.A_UpPosClass();
            }
            catch (Exception err)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "\r\n 上传班次异常:" + err.Message);
                return false;
            }
        }
        /// <summary>
        /// 上传已经下载的脱机结算单
        /// </summary>
        /// <returns></returns>
        private bool A_UpPosDataOff()
        {
            try
            {
                // Selects receipts already tried (FUpLoadFlag = 1) but not yet confirmed, where a
                // null K_UpBz counts as 0.
                string sSQL = @"SELECT KInterID,PBillNo AS FBillNo,mczyID AS FUserID,PStID AS FStockID,FTimeStamp
                            FROM Pr_PosK Where (FUpLoadFlag = 1) and (ifnull(K_UpBz,0) = 0)";
                System.Data.DataSet ds = DataHelperLocal.GetDataSet(sSQL);

                if (ds.Tables[0].Rows.Count == 0) return true;

                // The server answers with a table that pairs each local KInterID (FSubs_InterID)
                // with its server id (FHeaQ_InterID); a null answer means failure and nothing
                // local changes.
                DataSet dsResult = SysWcfService.GetUpPosDataOff(ds);
                if (dsResult == null) return false;
                DataTable SrcData = dsResult.Tables[0];
         
                #region 更新本机K_UpBz
                SQLiteConnection SQLCon = new SQLiteConnection(SysVar.sLocalCon);
                SQLCon.Open();
                SQLiteTransaction SQLTran = SQLCon.BeginTransaction();
                try
                {
                    //先保存小票
                    string sqlUpdQueueZB = "Update Pr_PosK Set K_UpBz = 1,FHeaQ_InterID = @FHeaQ_InterID where KInterID = @FSubs_InterID";
                    string sqlZB = "";
                    int iResult = 0;
                    bool bOK = true;

                    // 准备参数
                    Hashtable Ht = new Hashtable();
                    foreach (System.Data.DataRow rw in SrcData.Rows)
                    {
                        // 清除参数
                        Ht.Clear();
                        // 添加参数
                        Ht.Add("FSubs_InterID", CommonFun.ConvertToInt(rw["FSubs_InterID"]));
                        Ht.Add("FHeaQ_InterID", CommonFun.ConvertToInt(rw["FHeaQ_InterID"]));
                        // 填充参数
                        sqlZB = DataHelperLocal.GetSelectParaSQL(sqlUpdQueueZB, Ht);

                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = SQLCon;
                        cmd.Transaction = SQLTran;

                        cmd.CommandText = sqlZB;
                        cmd.CommandTimeout = 0;
                        iResult = cmd.ExecuteNonQuery();

                        // A returned pair that matches no local receipt makes the result false,
                        // but the loop goes on and the other rows still commit.
                        if (iResult <= 0) bOK = false;
                    }
                    // Commits even when bOK is false, so matched rows stay marked.
                    SQLTran.Commit();
                    return bOK;
                }
                catch { SQLTran.Rollback(); return false; }
                finally
                {
                    SQLCon.Close();
                    SQLCon = null;
                }
                #endregion
            }
            catch (Exception err)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "\r\n 上传零售A_UpPosDataOff异常:" + err.Message);
                return false;
            }
        }
        /// <summary>
        /// 上传小票
        /// </summary>
        /// <param name="showMsgFlag">上传成功是否显示标记</param>
        private bool A_UpPosDataOn(bool showMsgFlag)
        {
            // Acts as a re-entry guard shared with A_SetDpOrderUndo: if a run is in progress this
            // returns false at once, and the finally below always releases the flag.
            if (SysVar.bUploadFlag) return false;
            SysVar.bUploadFlag = true;
            try
            {
                // hClassID is the server-side id of the receipt's shift, taken from the shift
                // row's FHeaQ_InterID.
                string sSQL = @"SELECT Pr_PosK.KInterID, Pr_PosClass.FHeaQ_InterID AS hClassID
                            FROM Pr_PosK INNER JOIN
                                  Pr_PosClass ON Pr_PosK.mClassID = Pr_PosClass.KInterID
                            WHERE (Pr_PosK.K_UpBz = 0) AND (Pr_PosClass.K_UpBz = 1)";
                DataTable dt = DataHelperLocal.GetDataTable(sSQL);
                // Returns false, not true, when nothing is pending; the callers shown ignore the
                // result.
                if (dt.Rows.Count == 0) return false;

                int hInterID = 0;
                int hClassID = 0;
                int iResult = 0;
                for (int hRow = 0; hRow < dt.Rows.Count; hRow++)  //逐张单据循环上传
                {
                    hInterID = System.Convert.ToInt32(dt.Rows[hRow]["KInterID"]);
                    hClassID = System.Convert.ToInt32(dt.Rows[hRow]["hClassID"]);
                    // A positive result is the receipt's server id. Zero (no header row) or -1
                    // (exception) leaves K_UpBz at 0 but sets FUpLoadFlag = 1, which hands the
                    // receipt to A_UpPosDataOff.
                    iResult = A_UpPosDataOne(hInterID, hClassID);
                    if (iResult > 0)
                    {
                        // Both values are integers, so concatenating them into the SQL text gives
                        // plain numeric literals.
                        sSQL = "Update Pr_PosK Set FUpLoadFlag = 1,K_UpBz = 1,FHeaQ_InterID = " + iResult.ToString() + " where KInterID = " + hInterID.ToString();
                        DataHelperLocal.ExecuteSQL(sSQL);
                    }
                    else
                    {
                        sSQL = "Update Pr_PosK Set FUpLoadFlag = 1 where KInterID = " + hInterID.ToString();
                        DataHelperLocal.ExecuteSQL(sSQL);
                    }
                }
                // True means the loop finished, even if some receipts got no server id.
                return true;
            }
            catch (Exception err)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "\r\n上传零售数据异常:" + err.Message);
                return false;
            }
            finally { SysVar.bUploadFlag = false; }
        }
        /// <summary>
        /// 上传小票(逐张提交)
        /// </summary>
        /// <param name="hInterID">小票单号</param>
        /// <returns></returns>
        private int A_UpPosDataOne(int hInterID, int hClassID)
        {
            try
            {
                // All three queries filter on the same receipt, an uploaded shift and a receipt
                // not yet uploaded. The inner join to ProductK drops lines with no product row.
                // FPurAmount is the quantity times jhj, e.g. 2 × 3.5 = 7.
                string strSelect = string.Format(@"SELECT c.MInterID, c.mFItemID AS FGoodsID, c.mFQty, c.mFPrice,c.mFActualPrice, c.mFAmount, 
                    c.mFActualAmount, c.mFDataType,c.mFUnitXS as mFConvert,c.mF_Przdm as mFSubItemID,c.mFEmItemID as mFEmpID,
                    c.mFRemark,c.MEntryID,g.Fcompagesflag as FPackFlag,g.jhj as FPurPrice,c.mFQty*g.jhj as FPurAmount
                    FROM Pr_PosMx AS c INNER JOIN
                      Pr_PosK AS a ON c.MInterID = a.KInterID INNER JOIN
                      Pr_PosClass AS b ON a.mClassID = b.KInterID INNER JOIN
                      ProductK as g ON c.mFItemID = g.FItemID
                    Where b.k_Upbz = 1 and ifnull(a.K_UpBz,0) = 0 and a.KInterID = {0}", hInterID, SysVar.iCorpID);
                DataTable dtmx = DataHelperLocal.GetDataTable(strSelect);
                
                // Sums the line purchase amounts, e.g. 7 + 3 = 10, and places the total in the
                // header query as FPurAmount.
                decimal decPurAmount = CommonFun.ConvertToDecimal(dtmx.Compute("sum(FPurAmount)", ""));

                // {2}, {3} and {4} are placed into the text as literals, with the system sign
                // quoted. The left joins keep the receipt even when it has no member or store row.
                strSelect = string.Format(@"SELECT a.KInterID, a.PBillNo AS FBillNo, a.PPOSTime AS FDate, b.FHeaQ_InterID AS FClassID, 
                    a.mczyID AS FUserID,a.FCorpID, a.PStID AS FStockID, a.mVIP_ID AS FMemberID, a.FQty,a.PAmount AS FAmount, 
                    a.PRealAmount AS FRealAmount,a.VIP_Integral as FPoint,a.mywyID as FEmpID,b.FVIPSpareAmount as FDepositAmt,b.FDepositFlag,
                    {2} as FHostID,ifnull(c.Email,'') as FMemberNumber, '' as mSystemAppID,'{3}' as mSystemSign,a.FTimeStamp,s.FMallShopID,{4} as FPurAmount
                    FROM Pr_PosK AS a INNER JOIN
                    Pr_PosClass AS b ON a.mClassID = b.KInterID left outer join 
                    VIP_UserInfo c on a.mVIP_ID=c.VIP_InterID left outer join 
                    Storage s on a.PStID=s.stid 
                    Where b.k_Upbz = 1 and ifnull(a.K_UpBz,0) = 0 and a.KInterID = {0}", hInterID, SysVar.iCorpID, SysVar.mFHostID, SysVar.sSystemSign, decPurAmount);
                DataTable dtmain = DataHelperLocal.GetDataTable(strSelect);

                // Payment rows of the same receipt go into the third table.
                strSelect = string.Format(@"SELECT c.MInterID, c.POS_PayID AS FPayID, c.POS_PayJe AS mFAmount, c.FPayAmount AS mFPayAmount,
                    c.FMemberDepositID as FMemberDepositID,c.FCouSendID,c.FIntegralConvert as mFConvertPoint,c.mFBillOrderNo
                    FROM Pr_PosK AS a INNER JOIN
                      Pr_PosClass AS b ON a.mClassID = b.KInterID INNER JOIN
                      Pr_PosPay AS c ON a.KInterID = c.MInterID
                    Where b.k_Upbz = 1 and ifnull(a.K_UpBz,0) = 0 and a.KInterID = {0}", hInterID, SysVar.iCorpID);
                DataTable dtPay = DataHelperLocal.GetDataTable(strSelect);

                //组织成Dataset,再压缩上传. Dataset第一个表是主表,第二个表是子表1,第三个表是子表2
                DataSet DS = new DataSet();
                // A DataTable can belong to only one DataSet, so copies are added under fixed
                // names in the order header, lines, payments.
                DataTable dtClone = dtmain.Copy();
                dtClone.TableName = "Table1";
                DataTable dtClone2 = dtmx.Copy();
                dtClone2.TableName = "Table2";
                DataTable dtClone3 = dtPay.Copy();
                dtClone3.TableName = "Table3";
                DS.Tables.Add(dtClone);
                DS.Tables.Add(dtClone2);
                DS.Tables.Add(dtClone3);
                // With no header row, for example when the receipt is already marked uploaded, 0
                // is returned before any service call.
                if (DS.Tables[0].Rows.Count == 0) return 0;
                NorlaDor.YunWebService.POSWebServiceEx service = new NorlaDor.YunWebService.POSWebServiceEx();
                service.Url = SysVar.YunWebServiceUrl;
                // The service's integer is returned as is; A_UpPosDataOn treats values above 0 as
                // the server id.
                return service.SetPOSBillData(UnZipClass.ConvertDataSetToZipBuffer(DS), SysVar.sSystemSign);
            }
            catch (Exception err)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "\r\n 上传零售数据异常:" + err.Message);
                // -1 on any exception, which the caller handles the same way as 0.
                return -1;
            }
        }
        /// <summary>
        /// 交换班次结束数据
        /// </summary>
        private bool A_UpPosClassOffWord()
        {
            try
            {
                // Picks closed shifts (FOffWorkFlag = 1) that are uploaded and have a server id
                // but whose closing is not yet confirmed. KInterID here carries the server id,
                // which the update below matches against FHeaQ_InterID.
                string sSQL = string.Format(@"SELECT FHeaQ_InterID as KInterID, EndTime AS FEndTime, FBoxEndAmount AS FBoxEndAmt, FVIPSpareAmount AS FMemberAmt, 
                   {0} as FCorpID FROM Pr_PosClass where (K_UpBz = 1) and FHeaQ_InterID > 0 and FOffWorkFlag = 1 and FHeaQ_OffWorkFlag = 0 ", SysVar.iCorpID);
                DataSet DS = DataHelperLocal.GetDataSet(sSQL);
                if (DS.Tables[0].Rows.Count == 0) return true;

                NorlaDor.YunWebService.POSWebServiceEx service = new NorlaDor.YunWebService.POSWebServiceEx();
                service.Url = SysVar.YunWebServiceUrl;
                byte[] Buffer = service.SetPOSClassOffWord(UnZipClass.ConvertDataSetToZipBuffer(DS), SysVar.sSystemSign);
                // The reply is a zipped DataSet listing the shift ids the server accepted.
                DataSet dsResult = UnZipClass.ConvertZipBufferToDataSet(Buffer);
                DataTable SrcData = dsResult.Tables[0];
                #region UpdateToLocal
                SQLiteConnection SQLCon = new SQLiteConnection(SysVar.sLocalCon);
                SQLCon.Open();
                SQLiteTransaction SQLTran = SQLCon.BeginTransaction();
                try
                {
                    // Setting FHeaQ_OffWorkFlag to 1 removes the shift from the query above on the
                    // next run.
                    string sqlUpdQueueZB = "Update Pr_PosClass Set FHeaQ_OffWorkFlag = 1 where FHeaQ_InterID = @KInterID";
                    string sqlZB = "";
                    int iResult = 0;
                    bool bOK = true;

                    // 准备参数
                    Hashtable Ht = new Hashtable();
                    foreach (System.Data.DataRow rw in SrcData.Rows)
                    {
                        // 清除参数
                        Ht.Clear();
                        // 添加参数
                        Ht.Add("KInterID", CommonFun.ConvertToInt(rw["KInterID"]));
                        // 填充参数
                        sqlZB = DataHelperLocal.GetSelectParaSQL(sqlUpdQueueZB, Ht);

                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = SQLCon;
                        cmd.Transaction = SQLTran;

                        cmd.CommandText = sqlZB;
                        cmd.CommandTimeout = 0;
                        iResult = cmd.ExecuteNonQuery();

                        // An id that matches no local shift makes the result false, but the other
                        // rows still commit.
                        if (iResult <= 0) bOK = false;
                    }
                    SQLTran.Commit();
                    return bOK;
                }
                catch { SQLTran.Rollback(); return false; }
                finally
                {
                    SQLCon.Close();
                    SQLCon = null;
                }
                #endregion
            }
            catch (Exception err)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "\r\n上传交班结束异常:" + err.Message);
                return false;
            }
        }

        private bool A_SetDpOrderUndo(bool showMsgFlag)
        {
            // Shares the bUploadFlag guard with A_UpPosDataOn: it returns false when the flag is
            // set and clears it in the finally.
            if (SysVar.bUploadFlag) return false;
            SysVar.bUploadFlag = true;
            try
            {
                // Only rows with FStatus 90 and FCurrentStateID -5 are handled; a row leaves this
                // selection once its FStatus is changed below.
                string sSQL = @"Select FBillOrderID From VIP_SpareJe where FStatus = 90 and FCurrentStateID = -5";
                DataTable dt = DataHelperLocal.GetDataTable(sSQL);
                if (dt.Rows.Count == 0) return false;

                Int64 hOrderID = 0;
                Int64 iResult = 0;
                for (int hRow = 0; hRow < dt.Rows.Count; hRow++)  //逐张单据循环上传
                {
                    hOrderID = CommonFun.ConvertToInt(dt.Rows[hRow]["FBillOrderID"]);
                    // A nonzero result is written as the new FStatus, e.g. 99 or 98, so the row is
                    // no longer selected; 0 leaves it for the next run.
                    iResult = A_SetDpOrderRefund(hOrderID);
                    if (iResult != 0)
                    {
                        sSQL = string.Format("Update VIP_SpareJe Set FStatus = {0} where FBillOrderID = {1} ", iResult, hOrderID);
                        DataHelperLocal.ExecuteSQL(sSQL);
                    }
                }
                return true;
            }
            catch (Exception err)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "\r\n撤消消费扣款:" + err.Message);
                return false;
            }
            finally { SysVar.bUploadFlag = false; }
        }

        private int A_SetDpOrderRefund(Int64 sOrderID)
        {
            try
            {
                // The query runs on the server through SysWcfService, not on the local database.
                string sSQL = string.Format(@"SELECT FBillOrderID,FStatus,FCurrentStateID FROM t_MemberDepositOrder Where FBillOrderID = {0}", sOrderID);
                DataTable dtSrc = SysWcfService.GetPosDataTableBySql(sSQL);
                // A null result becomes 98, which the caller stores as the local FStatus.
                if (dtSrc == null) return 98;
                // An empty result throws here; the outer catch logs it and returns 0, so the order
                // is tried again later.
                DataRow rw = dtSrc.Rows[0];

                // A server status of 99 is passed back as is, without a refund call.
                if (CommonFun.ConvertToInt(rw["FStatus"]) == 99)
                    return CommonFun.ConvertToInt(rw["FStatus"]);

                try
                {
                    // Status 91 triggers Member.Refund and gives 99. An exception from the refund,
                    // or any other status, gives 0, which leaves the local row unchanged.
                    if (CommonFun.ConvertToInt(rw["FStatus"]) == 91)
                    {
                        Member.Refund(sOrderID, false);
                        return 99;
                    }
                    else
                        return 0;
                }
                catch { return 0; }
            }
            catch (Exception err)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "\r\n A_SetDpOrderRefund异常:" + err.Message);
                return 0;
            }
        }
        #endregion

        #region 会员时间消费
        /// <summary>
        /// 获取时间消费记录
        /// </summary>
        /// <returns></returns>
        private bool A_GetTimeDetail()
        {
            // Entries still at FDetailID = 0 are sent in FEntryID order to the member service URL,
            // not the Yun service URL.
            string sSQL = "select FDetailID,FStartDate,FEndDate,FEntryID from t_MemberTimeTotal where FDetailID=0 order by FEntryID";
            DataSet DS = DataHelperLocal.GetDataSet(sSQL);
            if (DS.Tables[0].Rows.Count == 0) return true;

            NorlaDor.YunWebService.POSWebServiceEx service = new NorlaDor.YunWebService.POSWebServiceEx();
            service.Url = SysVar.MemberServiceUrl;
            byte[] Buffer = service.GetTimeDetail(UnZipClass.ConvertDataSetToZipBuffer(DS), SysVar.sSystemSign);
            DataSet dsResult = UnZipClass.ConvertZipBufferToDataSet(Buffer);
            if (dsResult == null) return false;
            DataTable SrcData = dsResult.Tables[0];
            #region UpdateToLocal
            SQLiteConnection SQLCon = new SQLiteConnection(SysVar.sLocalCon);
            SQLCon.Open();
            SQLiteTransaction SQLTran = SQLCon.BeginTransaction();
            try
            {
                string sqlTimeDetail = "Update t_MemberTimeTotal Set FDetailID = @FDetailID where FEntryID = @FEntryID";
                string sqlTime = "";
                int iResult = 0;
                bool bOK = true;

                // 准备参数
                Hashtable Ht = new Hashtable();
                // Each returned row gives the FDetailID to store for one FEntryID; once it is
                // nonzero, the entry is no longer selected.
                foreach (System.Data.DataRow rw in SrcData.Rows)
                {
                    // 清除参数
                    Ht.Clear();
                    // 添加参数
                    Ht.Add("FEntryID", CommonFun.ConvertToInt64(rw["FEntryID"]));
                    Ht.Add("FDetailID", CommonFun.ConvertToInt64(rw["FDetailID"]));
                    // 填充参数
                    sqlTime = DataHelperLocal.GetSelectParaSQL(sqlTimeDetail, Ht);

                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = SQLCon;
                    cmd.Transaction = SQLTran;

                    cmd.CommandText = sqlTime;
                    cmd.CommandTimeout = 0;
                    iResult = cmd.ExecuteNonQuery();

                    // A row that matches no local entry makes the result false, but the commit
                    // still happens.
                    if (iResult <= 0) bOK = false;
                }
                SQLTran.Commit();
                return bOK;
            }
            catch (Exception) { return false;}
            finally
            {
                SQLCon.Close();
                SQLCon = null;
            }
            #endregion
        }

        #endregion
        #region 交换充值数据
        /// <summary>
        /// 交换充值数据
        /// </summary>
        public void A_UpLoadDeposite()
        {
            // Waits on the mutex shared with A_SynGoodsImg, so the two jobs never overlap; the
            // finally releases it even after the early return. The result of A_GetTimeDetail is
            // not checked, so its failure does not stop the deposit steps.
            mut_pos.WaitOne();
            try
            {
                SysWcfService.GetWSStatus();
                if (!SysVar.sWSStatus) return;

                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  上传充值数据\r\n");
                //获取时间消费记录
                this.A_GetTimeDetail();

                //上传充值消费接口
                A_UpDepositeUploadOff();
                // A_UpDepositeUploadOff runs both before and after the order upload.
                A_UpDepositeOrderData();
                //服务器未收到充值订单，补充上传充值记录到服务器
                A_UpDepositeUploadOff();
                A_SynData_MemberAmt();
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  上传充值数据完成\r\n");
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  上传充值数据出错：" + ex.Message + "\r\n");
            }
            finally { SysVar.UpLoadDepositeFlag = false; mut_pos.ReleaseMutex(); }
        }
        #endregion

        #region 上传商品AI拍照图片
        
        /// <summary>
        /// 上传商品AI拍照图片
        /// </summary>
        public void A_SynGoodsImg()
        {
            // Holds the mutex shared with A_UpLoadDeposite; FSynGoodsImgState is true only while
            // the upload and download run.
            mut_pos.WaitOne();
            try
            {
                SysVar.FSynGoodsImgState = true;
  
                //图片上传
                this.A_UpLoadGoodsImg();
                //云端商品图片下载
                this.A_SynGoodsImgDown();              
            }
            catch { }
            finally { SysVar.FSynGoodsImgState = false; mut_pos.ReleaseMutex(); }
        }

        /// <summary>
        /// 上传商品图片上传接口
        /// </summary>
        public void A_UpLoadGoodsImg()
        {
            try
            {
                // Reads the GoodLocaImg row of the exchange settings; without it nothing is
                // uploaded.
                DataTable dtSrc = CommonFun.GetDataExchange("GoodLocaImg");
                if (dtSrc.Rows.Count == 0)
                {
                    if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "t_DataExchange-GoodLocaImg不存在\r\n");
                    return;
                }

                int FLastID = CommonFun.ConvertToInt(dtSrc.Rows[0]["FLastID"]);              

                // FLastID is placed into every row as FUserID. Products with an image name and
                // FTimeStamp = 0 are the ones not yet uploaded.
                string strSql = @"SELECT FItemID,FCorpID,{0} as FUserID,FGoodsImg from ProductK where length(FGoodsImg) > 0 and FTimeStamp = 0";
                strSql = string.Format(strSql, FLastID);
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  上传AI拍照商品图开始\r\n");

                DataTable dtGoods = DataHelperLocal.GetDataTable(strSql);
                if (dtGoods.Rows.Count == 0) {
                    if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "  没有可上传的AI拍照商品图\r\n");
                    return;
                }

                long iTimeStamp = 0;               
                NorlaDor.sysgoods.POSWebService service = new NorlaDor.sysgoods.POSWebService();               
                // The byte column is added to dtGoods before cloning so that every batch table has the
                // same schema, including the image data.
                dtGoods.Columns.Add("FImageData", Type.GetType("System.Byte[]"));
                // Cloning copies only the schema, so each batch starts as an empty table with the
                // same columns.
                DataTable dtup = dtGoods.Clone();
                dtup.Rows.Clear();

                // Each image is read from the LocaleImg folder under the application's start
                // folder, by the file name stored in FGoodsImg.
                string imgFolder = Application.StartupPath+"\\LocaleImg";
                foreach (System.Data.DataRow dr in dtGoods.Rows)
                {
                    DataRow dtrow = dtup.NewRow();
                    dtrow["FItemID"] = dr["FItemID"];
                    dtrow["FCorpID"] = dr["FCorpID"];
                    dtrow["FUserID"] = dr["FUserID"];
                    dtrow["FGoodsImg"] = dr["FGoodsImg"];
                    string InpFilePath = imgFolder + "\\" + CommonFun.ConvertToString(dr["FGoodsImg"]);
                    byte[] imgData = CommonFun.ImageToBinaryArray(InpFilePath);
                    // Rows whose image file cannot be read are left out of the upload. They are
                    // still in dtGoods, though, so they get the final timestamp below.
                    if (imgData != null)
                    {
                        dtrow["FImageData"] = imgData;
                        // Once the batch reaches six rows it is sent and replaced by a fresh empty
                        // clone, so the earlier batch is not sent again.
                        dtup.Rows.Add(dtrow);

                        // 每次上传6个,图片较大时分批上传比较稳定
                        if (dtup.Rows.Count > 5)
                        {
                            // 转换Buffer
                            DataSet ds = new DataSet();
                            ds.Tables.Add(dtup.Copy());
                            dtup = dtGoods.Clone();
                            dtup.Rows.Clear();

                            // 上传DataSet
                            iTimeStamp = service.SetGoodImg(UnZipClass.ConvertDataSetToZipBuffer(ds));
                            // A failed batch returns before the local update, so products in
                            // batches already sent keep FTimeStamp 0 and are sent again on the
                            // next run.
                            if (iTimeStamp <= 0) // 上传异常的话退出执行
                            {
                                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "->AI图片上传失败。\r\n");
                                return;
                            }
                        }
                    }                   
                }
                // Sends the last partial batch, here one to five rows.
                if (dtup.Rows.Count > 0)
                {
                    // 转换Buffer
                    DataSet ds = new DataSet();
                    ds.Tables.Add(dtup.Copy());
                    dtup = dtGoods.Clone();
                    // 上传DataSet
                    iTimeStamp = service.SetGoodImg(UnZipClass.ConvertDataSetToZipBuffer(ds));
                    if (iTimeStamp <= 0) // 上传异常的话退出执行
                    {
                        if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "->AI图片上传失败。\r\n");
                        return;
                    }
                }

                #region UpdateToLocal
                SQLiteConnection SQLCon = new SQLiteConnection(SysVar.sLocalCon);
                SQLCon.Open();
                SQLiteTransaction SQLTran = SQLCon.BeginTransaction();
                try
                {
                    strSql = "Update ProductK Set FTimeStamp = @FTimeStamp where FItemID = @FItemID";
                    string strPd = "";

                    // 准备参数
                    Hashtable Ht = new Hashtable();
                    // Every selected product gets the value from the last SetGoodImg call; with
                    // batches returning 100 and 105, all rows get 105. If no image file could be
                    // read, nothing is sent, iTimeStamp stays 0 and the rows stay selected.
                    foreach (System.Data.DataRow rw in dtGoods.Rows)
                    {
                        // 清除参数
                        Ht.Clear();
                        // 添加参数
                        Ht.Add("FTimeStamp", iTimeStamp);
                        Ht.Add("FItemID", CommonFun.ConvertToInt64(rw["FItemID"]));
                        // 填充参数
                        strPd = DataHelperLocal.GetSelectParaSQL(strSql, Ht);

                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = SQLCon;
                        cmd.Transaction = SQLTran;
                        cmd.CommandText = strPd;
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                    }
                    SQLTran.Commit();
                }
                catch { SQLTran.Rollback(); }
                finally
                {
                    SQLCon.Close();
                    SQLCon = null;
                }
                #endregion

                // The count includes products whose image file could not be read.
                string tipstr = string.Format("  上传AI拍照商品图完成，共上传<{0}>个商品图.", dtGoods.Rows.Count);
                if (SetLog != null)
                    SetLog(System.DateTime.Now.ToString() + tipstr + "\r\n");
            }
            catch (Exception err)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "\r\n上传AI拍照商品图异常:" + err.Message);
            }
        }

        #endregion
    }
}
