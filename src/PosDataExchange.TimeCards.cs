/*
 * Applies batches of downloaded point-of-sale base data to the local SQLite database: goods image
 * downloads, shared data from other corps, time-card gift rules, time-card plans, time-card goods,
 * member time-card balances and raw SQL scripts. Each SetPosBase_ method takes a DataSet whose
 * leading table or tables hold the rows and whose following table holds status rows. Each returns
 * true at once when its row table is empty. After writing, most of them read a last-ID value and
 * pass it, with the status table and hDataType, to SysDataService.SetDataExchange, whose result
 * becomes the return value. Errors go to the SetLog callback and make the method return false;
 * SetPosBase_TimeTotal uses CheckMemberDepositOrder to hold back balances for members with deposit
 * orders not yet uploaded.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Data.SQLite;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using DownLoadFile;
using System.IO;

namespace NorlaDor
{
    partial class PosDataExchange
    {
        #region 下载商品图像任务

        /// <summary>
        /// Queues one download into SysVar.GoodsImgPath for each row with a non-empty FProImage,
        /// then starts the downloader. The result is true only when SetDataExchange succeeds; an
        /// exception is logged and yields false.
        /// </summary>
        private bool SetPosBase_GoodsImg(DataSet ds, int hDataType)
        {
            bool bRst = false;

            DataTable dtData = ds.Tables[0];
            if (dtData.Rows.Count == 0) return true;

            try
            {
                string sUrl = "";
                string sSql = "Select * from t_SystemUrl where FDataType = 7";
                // The image base URL is the FUrl of the first t_SystemUrl row with FDataType 7.
                // With no such row, or an empty value, the task counts as done and nothing is
                // queued.
                DataTable dt = DataHelperLocal.GetDataTable(sSql);
                if (dt.Rows.Count > 0)
                {
                    sUrl = CommonFun.ConvertToString(dt.Rows[0]["FUrl"]);
                }
                if (sUrl == "") return true;
                //3,获取上次的同步的数据下载点，用于第7步，更新下载点
                sSql = string.Format("SELECT FLastID from t_DataExchange where FItemID = {0}", hDataType);
                // Holds the stored download point for this data type. Its first row is raised in
                // memory below and passed to SetDataExchange later; the table is not written back
                // here.
                DataTable dtExchange = DataHelperLocal.GetDataTable(sSql);
                //5，下载文件开始
                int iNum = 0;
                foreach (DataRow dr in dtData.Rows)
                {

                    if (!string.IsNullOrEmpty(CommonFun.ConvertToString(dr["FProImage"])))
                    {
                        string sFName = CommonFun.ConvertToString(dr["FProImage"]);
                        // The file name is appended to the base URL as is, so the base URL must
                        // already end with any separator the server needs. Path.GetFileName then
                        // takes the text after the last slash as the local file name.
                        string sDLurl = sUrl + sFName;
                        string sDLName = Path.GetFileName(sDLurl);
                        // A value that ends in a slash gives an empty name and is skipped, so it
                        // neither counts nor moves the download point.
                        if (sDLName != "")
                        {
                            iNum++;
                            SysVar.dlf.AddDown(sDLurl, SysVar.GoodsImgPath, CommonFun.ConvertToInt(dr["FItemID"]), sDLName);
                            if (dtExchange.Rows.Count > 0)
                            {
                                // Keeps the largest FItemID among queued rows. Example: stored
                                // FLastID 100, queued rows 105 then 103, giving 105, which then
                                // stays. With no t_DataExchange row for this type nothing is
                                // tracked, and the save step below is skipped, so the method
                                // returns false even though downloads were queued.
                                if (CommonFun.ConvertToInt64(dtExchange.Rows[0]["FLastID"]) < CommonFun.ConvertToInt64(dr["FItemID"]))
                                {
                                    dtExchange.Rows[0]["FLastID"] = CommonFun.ConvertToInt64(dr["FItemID"]);
                                }
                            }
                        }
                    }
                }
                // Downloads begin only after the whole batch has been queued.
                SysVar.dlf.StartDown(3);
                if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + string.Format("执行下载商品图像文件任务{0}个",iNum));

                //2，更新下载点
                DataTable dtDataStatus = ds.Tables[1];
                // The download point is saved only when the second table has status rows and a
                // stored row existed.
                if (dtDataStatus.Rows.Count > 0 && dtExchange.Rows.Count > 0)
                {
                    bRst = SysDataService.SetDataExchange(dtDataStatus, dtExchange, hDataType);
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + "下载商品图像异常:" + ex.Message);
            }

            return bRst;

        }

        #endregion

        #region 下载公共资料;

        /// <summary>
        /// Removes or retires data from corps other than SysVar.iCorpID, in one transaction on its
        /// own connection. Tables 0, 1 and 2 list the corps whose VIP data, goods and single goods
        /// are affected, and table 3 holds the status rows. Rows carrying the local corp ID are
        /// ignored in every table, so local data is never touched here.
        /// </summary>
        private bool SetPosBase_BaseShare(DataSet ds, int hDataType)
        {
            bool bRst = false;

            DataTable dtVip = ds.Tables[0];
            DataTable dtGoods = ds.Tables[1];
            DataTable dtGoodsBill = ds.Tables[2];

            // Returns before any connection is opened when all three tables are empty.
            if (dtVip.Rows.Count == 0 && dtGoods.Rows.Count == 0 && dtGoodsBill.Rows.Count == 0)
            {
                return true;
            }
            SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
            conn.Open();
            SQLiteTransaction tran = conn.BeginTransaction();

            try
            {
                // Both deletes run in one command with a shared parameter. A corp listed twice is
                // simply processed again.
                string sSql = "Delete from VIP_UserInfo where FSourceCorpID = @FSourceCorpID;Delete from VIP_Group where FSourceCorpID = @FSourceCorpID;";
                bool bSuccess = true;
                foreach (DataRow dr in dtVip.Rows)
                {
                    if (CommonFun.ConvertToInt(dr["FCorpID"]) != SysVar.iCorpID)
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = tran;
                        cmd.CommandText = sSql;
                        cmd.Parameters.Add("FSourceCorpID", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                    }
                }

                // Goods are flagged here, not deleted: isuse and FDeleted become -1, and the
                // cleanup below decides what to remove.
                sSql = "Update ProductK Set isuse = -1 where FSourceCorpID = @FSourceCorpID;Update ProductLb Set FDeleted = -1 where FSourceCorpID = @FSourceCorpID;";
                foreach (DataRow dr in dtGoods.Rows)
                {
                    if (CommonFun.ConvertToInt(dr["FCorpID"]) != SysVar.iCorpID)
                    {

                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = tran;
                        cmd.CommandText = sSql;
                        cmd.Parameters.Add("FSourceCorpID", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                    }
                }

                // Flags one product of that corp, identified by the row's FGoodID.
                sSql = "Update ProductK Set isuse = -1 where FSourceCorpID = @FSourceCorpID and FItemID = @FItemID";
                foreach (DataRow dr in dtGoodsBill.Rows)
                {
                    if (CommonFun.ConvertToInt(dr["FCorpID"]) != SysVar.iCorpID)
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = tran;
                        cmd.CommandText = sSql;
                        cmd.Parameters.Add("FSourceCorpID", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                        cmd.Parameters.Add("FItemID", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FGoodID"]);
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                    }
                }

                // Deletes flagged ProductK rows of foreign corps that no pr_PosMx row references
                // through mFItemID. Flagged goods still referenced there stay. This step runs even
                // when the loops above changed nothing.
                sSql = "Delete FROM ProductK WHERE (isuse = -1) and (FItemID not in (Select mFItemID from pr_PosMx Group by mFItemID)) and (FSourceCorpID <> @FCorpID)";
                SQLiteCommand cmd2 = new SQLiteCommand();
                cmd2.Connection = conn;
                cmd2.Transaction = tran;
                cmd2.CommandText = sSql;
                cmd2.Parameters.Add("FCorpID", DbType.Int16).Value = SysVar.iCorpID;
                cmd2.CommandTimeout = 0;
                cmd2.ExecuteNonQuery();

                tran.Commit();

                // This task tracks no ID, so a constant FLastID of 0 is passed to SetDataExchange.
                // bSuccess is never cleared in this method, so only the status table decides
                // whether that call is made.
                DataTable dtDataStatus = ds.Tables[3];
                if (bSuccess && dtDataStatus.Rows.Count > 0)
                {
                    sSql = "Select 0 as FLastID";
                    DataTable dt = DataHelperLocal.GetDataTable(sSql);
                    if (dt.Rows.Count > 0) bRst = SysDataService.SetDataExchange(dtDataStatus, dt, hDataType);
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + "下载共享资料异常:" + ex.Message);
                // Rollback runs only while the transaction still has a connection. A
                // System.Data.SQLite transaction drops it on Commit, so an error raised after
                // Commit, for example in SetDataExchange, is only logged.
                if (tran.Connection != null) tran.Rollback();
            }
            finally
            {
                // Runs on success and on failure, so the connection opened above is always closed.
                conn.Close();
                conn = null;
            }

            return bRst;
        }

        #endregion


        #region 下载次卡充值赠送
        /// <summary>
        /// Writes time-card top-up gift rules into t_MemberTimeGive with Insert Or Replace, so a
        /// row whose key already exists is overwritten, not duplicated. All rows share one
        /// transaction, and FLastID for SetDataExchange is the largest local FEntryID.
        /// </summary>
        private bool SetPosBase_MemberTimeGive(DataSet ds, int hDataType)
        {
            bool bRst = false;

            DataTable dtData = ds.Tables[0];
            if (dtData.Rows.Count == 0) return true;

            SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
            conn.Open();
            SQLiteTransaction tran = conn.BeginTransaction();

            try
            {
                string sSql = "Insert Or Replace into t_MemberTimeGive(FEntryID, FMemberTimeID, FPosAmtMin,FPosAmtMax,\r\n                            FGiveAmount,FDeleted,FCorpID,FSourceCorpID)values(@FEntryID, @FMemberTimeID, @FPosAmtMin,@FPosAmtMax,\r\n                            @FGiveAmount,@FDeleted,@FCorpID,@FSourceCorpID)";

                int ret = 0;
                bool bSuccess = true;
                foreach (DataRow dr in dtData.Rows)
                {
                    int FDeleted = CommonFun.ConvertToInt(dr["FDeleted"]);
                    // A row with FState 1 is stored as not deleted whatever its FDeleted says;
                    // FDeleted 1 with FState 1 is written as 0.
                    if (CommonFun.ConvertToInt(dr["FState"]) == 1) FDeleted = 0;
                    //执行新增
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    cmd.CommandText = sSql;
                    cmd.Parameters.Add("@FEntryID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FEntryID"]);
                    cmd.Parameters.Add("@FMemberTimeID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FMemberTimeID"]);
                    cmd.Parameters.Add("@FPosAmtMin", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPosAmtMin"]);
                    cmd.Parameters.Add("@FPosAmtMax", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPosAmtMax"]);
                    cmd.Parameters.Add("@FGiveAmount", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FGiveAmount"]);
                    cmd.Parameters.Add("@FDeleted", DbType.Int16).Value = FDeleted;
                    // FCorpID records the local corp, while the downloaded row's own FCorpID is
                    // kept as FSourceCorpID.
                    cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    cmd.Parameters.Add("@FSourceCorpID", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                    cmd.CommandTimeout = 0;
                    ret = cmd.ExecuteNonQuery();
                    // A statement that affects no row clears bSuccess. The transaction is still
                    // committed, but the download point is then not saved.
                    if (ret <= 0) bSuccess = false;
                }
                //保存变更
                tran.Commit();
                DataTable dtDataStatus = ds.Tables[1];
                if (bSuccess && dtDataStatus.Rows.Count > 0)
                {
                    sSql = "Select Max(FEntryID) as FLastID from t_MemberTimeGive";
                    DataTable dt = DataHelperLocal.GetDataTable(sSql);
                    if (dt.Rows.Count > 0) bRst = SysDataService.SetDataExchange(dtDataStatus, dt, hDataType);
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + "下载次卡充值赠送异常:" + ex.Message);
                // Same guard as in SetPosBase_BaseShare: no rollback once Commit has run.
                if (tran.Connection != null) tran.Rollback();
            }
            finally
            {
                conn.Close();
                conn = null;
            }

            return bRst;
        }

        #endregion


        #region 下载SQL语句;

        /// <summary>
        /// Runs SQL text from the server against the local database, one row at a time. The text of
        /// each row is split over FSqlStr1 to FSqlStr4, joined in that order and closed with a
        /// semicolon.
        /// </summary>
        private bool SetPosBase_Sql(DataSet ds, int hDataType)
        {

            bool bRst = false;

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return true;
            //执行sql
            try
            {
                string sSql = "";
                foreach (DataRow dr in dt.Rows)
                {
                    sSql = CommonFun.ConvertToString(dr["FSqlStr1"]) + CommonFun.ConvertToString(dr["FSqlStr2"])
                           + CommonFun.ConvertToString(dr["FSqlStr3"]) + CommonFun.ConvertToString(dr["FSqlStr4"]) + ";";

                    // The same batch stores the row's FItemID as FLastID of t_DataExchange item
                    // 24. That item is fixed here, not taken from hDataType, so progress is
                    // recorded row by row together with each script.
                    sSql += string.Format(" update t_DataExchange set FLastID={0} where FItemID=24", CommonFun.ConvertToInt64(dr["FItemID"]));
                    // Each row is a separate ExecuteSQL call, so an exception stops the loop,
                    // leaves rows already run as they are, and returns false.
                    DataHelperLocal.ExecuteSQL(sSql);
                }
                // True once every row has run; this task does not call SetDataExchange.
                bRst = true;

            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + "下载SQL执行异常:" + ex.Message);
            }

            return bRst;
        }

        #endregion


        #region 下载次卡方案

        /// <summary>
        /// Writes time-card plans into t_MemberTime with Insert Or Replace in one transaction. Each
        /// column goes through CommonFun to the declared parameter type; dates stay strings and
        /// FModifyTime a 64-bit integer. FLastID for SetDataExchange is the largest local FItemID.
        /// </summary>
        private bool SetPosBase_Time(DataSet ds, int hDataType)
        {
            bool bRst = false;
            DataTable dtMain = ds.Tables[0];
            if (dtMain.Rows.Count == 0) return true;
            SQLiteConnection Sqlconn = new SQLiteConnection(SysVar.sLocalCon);
            Sqlconn.Open();
            SQLiteTransaction Sqltran = Sqlconn.BeginTransaction();

            try
            {
                string sSql = "Insert Or Replace into t_MemberTime(FItemID,FCorpID,FClassID,FNumber,FName,FCardType,FStockID,\r\n                                    FAmount,FTime,FEffectDays,FStartDate,FEndDate,FState,FDeleted,FModifyTime,FRemark,FType,FGoodCount,\r\n                                    FGoodSend,FSendType,FIntegral,FIntType)\r\n\t                        values(@FItemID,@FCorpID,@FClassID,@FNumber,@FName,@FCardType,@FStockID,@FAmount,@FTime,@FEffectDays,@FStartDate,\r\n                                    @FEndDate,@FState,@FDeleted,@FModifyTime,@FRemark,@FType,@FGoodCount,@FGoodSend,@FSendType,@FIntegral,@FIntType)";

                int ret = 0;
                bool bSuccess = true;
                foreach (DataRow dr in dtMain.Rows)
                {
                    //执行新增
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = Sqlconn;
                    cmd.Transaction = Sqltran;
                    cmd.CommandText = sSql;
                    cmd.Parameters.Add("@FItemID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FItemID"]);
                    cmd.Parameters.Add("@FCorpID", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                    cmd.Parameters.Add("@FClassID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FClassID"]);
                    cmd.Parameters.Add("@FNumber", DbType.String).Value = CommonFun.ConvertToString(dr["FNumber"]);
                    cmd.Parameters.Add("@FName", DbType.String).Value = CommonFun.ConvertToString(dr["FName"]);
                    cmd.Parameters.Add("@FCardType", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FCardType"]);
                    cmd.Parameters.Add("@FStockID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FStockID"]);
                    cmd.Parameters.Add("@FAmount", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FAmount"]);
                    cmd.Parameters.Add("@FTime", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FTime"]);
                    cmd.Parameters.Add("@FEffectDays", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FEffectDays"]);
                    cmd.Parameters.Add("@FStartDate", DbType.String).Value = CommonFun.ConvertToString(dr["FStartDate"]);
                    cmd.Parameters.Add("@FEndDate", DbType.String).Value = CommonFun.ConvertToString(dr["FEndDate"]);
                    cmd.Parameters.Add("@FState", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FState"]);
                    cmd.Parameters.Add("@FDeleted", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FDeleted"]);
                    cmd.Parameters.Add("@FModifyTime", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FModifyTime"]);
                    cmd.Parameters.Add("@FRemark", DbType.String).Value = CommonFun.ConvertToString(dr["FRemark"]);
                    cmd.Parameters.Add("@FType", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FType"]);
                    cmd.Parameters.Add("@FGoodCount", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FGoodCount"]);
                    cmd.Parameters.Add("@FGoodSend", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FGoodSend"]);
                    cmd.Parameters.Add("@FSendType", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FSendType"]);
                    cmd.Parameters.Add("@FIntegral", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FIntegral"]);
                    cmd.Parameters.Add("@FIntType", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FIntType"]);
                    cmd.CommandTimeout = 0;
                    ret = cmd.ExecuteNonQuery();
                    // As in the gift rules, a row that changes nothing keeps the commit but blocks
                    // saving the download point.
                    if (ret <= 0) bSuccess = false;
                }
                //保存变更
                Sqltran.Commit();
                DataTable dtDataStatus = ds.Tables[1];
                if (bSuccess && dtDataStatus.Rows.Count > 0)
                {
                    sSql = "Select Max(FItemID) as FLastID from t_MemberTime";
                    DataTable dt = DataHelperLocal.GetDataTable(sSql);
                    if (dt.Rows.Count > 0) bRst = SysDataService.SetDataExchange(dtDataStatus, dt, hDataType);
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + "下载次卡方案异常:" + ex.Message);
                // Rollback is skipped once Commit has run, as in SetPosBase_BaseShare.
                if (Sqltran.Connection != null) Sqltran.Rollback();
            }
            finally
            {
                Sqlconn.Close();
                Sqlconn = null;
            }

            return bRst;
        }

        #endregion

        #region 下载会员次卡库存汇总

        /// <summary>
        /// Writes member time-card goods into t_MemberTimeGoods with Insert Or Replace, keyed on
        /// the downloaded FItemID. Commit, bSuccess and last-ID handling match SetPosBase_Time,
        /// with the largest local FItemID as FLastID.
        /// </summary>
        private bool SetPosBase_TimeGoods(DataSet ds, int hDataType)
        {
            bool bRst = false;

            DataTable dtMemberTimeGoods = ds.Tables[0];
            if (dtMemberTimeGoods.Rows.Count == 0) return true;

            SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
            conn.Open();
            SQLiteTransaction tran = conn.BeginTransaction();

            try
            {
                //先处理库存表
                string sSql = "Insert Or Replace into t_MemberTimeGoods(FItemID,FCorpID,FTimeClassID,FGoodsID,FCount,FType,FModifyTime,FSendFlag,FDeleted)\r\n\t                        values(@FItemID,@FCorpID,@FTimeClassID,@FGoodsID,@FCount,@FType,@FModifyTime,@FSendFlag,@FDeleted)";

                int ret = 0;
                bool bSuccess = true;
                foreach (DataRow dr in dtMemberTimeGoods.Rows)
                {
                    //执行新增
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    cmd.CommandText = sSql;
                    cmd.Parameters.Add("@FItemID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FItemID"]);
                    cmd.Parameters.Add("@FCorpID", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                    cmd.Parameters.Add("@FTimeClassID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FTimeClassID"]);
                    cmd.Parameters.Add("@FGoodsID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FGoodsID"]);
                    cmd.Parameters.Add("@FCount", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FCount"]);
                    cmd.Parameters.Add("@FType", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FType"]);
                    cmd.Parameters.Add("@FModifyTime", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FModifyTime"]);
                    cmd.Parameters.Add("@FSendFlag", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FSendFlag"]);
                    cmd.Parameters.Add("@FDeleted", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FDeleted"]);
                    cmd.CommandTimeout = 0;
                    ret = cmd.ExecuteNonQuery();
                    if (ret <= 0) bSuccess = false;
                }
                //保存变更
                tran.Commit();
                DataTable dtDataStatus = ds.Tables[1];
                if (bSuccess && dtDataStatus.Rows.Count > 0)
                {
                    sSql = "Select Max(FItemID) as FLastID from t_MemberTimeGoods";
                    DataTable dt = DataHelperLocal.GetDataTable(sSql);
                    if (dt.Rows.Count > 0) bRst = SysDataService.SetDataExchange(dtDataStatus, dt, hDataType);
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + "下载次卡商品异常:" + ex.Message);
                // Rollback is skipped once Commit has run, as in SetPosBase_BaseShare.
                if (tran.Connection != null) tran.Rollback();
            }
            finally
            {
                conn.Close();
                conn = null;
            }

            return bRst;
        }

        #endregion


        #region 检查充值单,之前的充值单未传上来，会导致充值单和余额大于次卡汇总：两阶段核销单问题
        /// <summary>
        /// Returns false when the member has any deposit order with FUploadFlag 0 and FStatus 82 or
        /// 92. It returns true otherwise, also when the member has no orders. The member ID is a
        /// long, so only a number is formatted into the SQL text.
        /// </summary>
        private bool CheckMemberDepositOrder(long sMemberID)
        {
            //判断该会员是否有充值单未传上，有不写次卡
            string sSql = "select FEntryID from t_MemberDepositOrder where FUploadFlag = 0 and (FStatus = 82 or FStatus = 92) and FMemberID={0}";
            sSql = string.Format(sSql, sMemberID);
            DataTable dtDep = DataHelperLocal.GetDataTable(sSql);
            if (dtDep.Rows.Count>0)
            {
                return false;
            }
            return true;
        }

        #endregion


        #region 下载会员次卡余额汇总

        /// <summary>
        /// Merges member time-card balances into t_MemberTimeTotal row by row. Rows are matched on
        /// FCorpID, FStockID, FMemberID, FMemberTimeID and FDetailID; a match gets FQty and
        /// FHeaQ_EntryID updated, and any other row is inserted. FLastID for SetDataExchange is the
        /// largest local FEntryID, not a downloaded ID.
        /// </summary>
        private bool SetPosBase_TimeTotal(DataSet ds, int hDataType)
        {
            bool bRst = false;

            DataTable dtMemberTimeTotal = ds.Tables[0];
            if (dtMemberTimeTotal.Rows.Count == 0) return true;

            try
            {
                //先处理库存表
                string sSql = "";
                int ret = 0;
                bool bSuccess = true;
                long FEntryID = 0;
                foreach (DataRow dr in dtMemberTimeTotal.Rows)
                {

                    // Skips members with pending deposit orders without clearing bSuccess, so the
                    // download point can still be saved past these rows.
                    if (!CheckMemberDepositOrder(CommonFun.ConvertToInt64(dr["FMemberID"]))) continue;
                    //有此条明细则修改,无则新增
                    sSql = string.Format("select FEntryID from t_MemberTimeTotal where FCorpID={0} and FStockID={1} \r\n                                and FMemberID={2} and FMemberTimeID={3} and FDetailID={4}",
                      CommonFun.ConvertToInt(dr["FCorpID"]), CommonFun.ConvertToInt64(dr["FStockID"]), CommonFun.ConvertToInt64(dr["FMemberID"]),
                         CommonFun.ConvertToInt64(dr["FMemberTimeID"]), CommonFun.ConvertToInt64(dr["FDetailID"]));
                    // The key values pass through ConvertToInt and ConvertToInt64 before being
                    // formatted into the SQL text, so only numbers reach it.
                    DataTable dtExisting = DataHelperLocal.GetDataTable(sSql);
                    if (dtExisting.Rows.Count > 0)
                    {
                        sSql = "update t_MemberTimeTotal set FHeaQ_EntryID= @FHeaQ_EntryID,FQty=@FQty where FEntryID=@FEntryID";
                        // The update targets the local FEntryID of the match. The insert statement
                        // never uses @FEntryID, so 0 is set for it.
                        FEntryID = CommonFun.ConvertToInt64(dtExisting.Rows[0]["FEntryID"]);
                    }
                    else
                    {
                        sSql = "Insert into t_MemberTimeTotal(FCorpID,FStockID,FGoodsID,FMemberID,FMemberTimeID,FDetailID,\r\n                                FStartDate,FEndDate,FQty,FPrice,FHeaQ_EntryID) values (@FCorpID,@FStockID,@FGoodsID,@FMemberID,\r\n                                @FMemberTimeID,@FDetailID,@FStartDate,@FEndDate,@FQty,@FPrice,@FHeaQ_EntryID)";
                        FEntryID = 0;
                    }
                    // Each row gets its own connection and transaction, so a failure affects only
                    // that row: it is logged, clears bSuccess, and the loop moves on.
                    SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
                    conn.Open();
                    SQLiteTransaction tran = conn.BeginTransaction();
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = tran;
                        cmd.CommandText = sSql;
                        cmd.Parameters.Add("@FEntryID", DbType.Int64).Value = FEntryID;
                        cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                        cmd.Parameters.Add("@FStockID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FStockID"]);
                        cmd.Parameters.Add("@FGoodsID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FGoodsID"]);
                        cmd.Parameters.Add("@FMemberID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FMemberID"]);
                        cmd.Parameters.Add("@FMemberTimeID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FMemberTimeID"]);
                        cmd.Parameters.Add("@FDetailID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FDetailID"]);
                        cmd.Parameters.Add("@FStartDate", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FStartDate"]);
                        cmd.Parameters.Add("@FEndDate", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FEndDate"]);
                        cmd.Parameters.Add("@FQty", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FQty"]);
                        cmd.Parameters.Add("@FPrice", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPrice"]);
                        // FHeaQ_EntryID keeps the downloaded row's FEntryID, while the local
                        // FEntryID stays the table's own key.
                        cmd.Parameters.Add("@FHeaQ_EntryID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FEntryID"]);
                        cmd.CommandTimeout = 0;
                        ret = cmd.ExecuteNonQuery();
                        // A statement that changes nothing is still committed but keeps the
                        // download point from being saved.
                        if (ret <= 0) bSuccess = false;
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + "下载次卡库存异常:" + ex.Message);
                        bSuccess = false;
                        tran.Rollback();
                    }
                    finally
                    {
                        conn.Close();
                        conn = null;
                    }

                }

                DataTable dtDataStatus = ds.Tables[1];
                // Any failed or unchanged row above keeps this download point from being saved.
                if (dtDataStatus.Rows.Count > 0 && bSuccess)
                {
                    sSql = "Select Max(FEntryID) as FLastID from t_MemberTimeTotal";
                    DataTable dt = DataHelperLocal.GetDataTable(sSql);
                    if (dt.Rows.Count > 0) bRst = SysDataService.SetDataExchange(dtDataStatus, dt, hDataType);

                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-row transactions, such as the lookup queries;
                // the method then returns false.
                if (SetLog != null) SetLog.Invoke(DateTime.Now.ToString() + "下载次卡库存异常:" + ex.Message);
            }

            return bRst;
        }

        #endregion
    }

}
