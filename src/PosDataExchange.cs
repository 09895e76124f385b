/*
 * Downloads base data for a point-of-sale client from a remote service and writes it into the
 * local SQLite database: goods categories, operators, their till permissions, warehouses and paged
 * goods lists, plus deletion of rows shared from other companies. Each save method takes a DataSet
 * whose first table holds the rows and whose second table holds a sync marker. Rows are written
 * inside one local transaction. SysDataService.SetDataExchange records the exchange only if every
 * row changed something and the marker table has rows, usually together with the table's highest
 * local ID. Most errors are caught and passed to the SetLog callback when one is attached, instead
 * of being thrown.
 */
using System;
using System.Data;
using System.Windows.Forms;

using System.Data.SQLite;
using System.Data.SqlClient;

namespace NorlaDor
{
    partial class PosDataExchange
    {
        //检查商品分类是否完整
        private void SetPosBase_GoodsClassCheck()
        {
            try
            {
                // Finds category IDs used by local goods (ProductK.prlbID) that have no ProductLb
                // row, through a left join that keeps only unmatched rows; GROUP BY lists each
                // missing ID once, and LIMIT 0,20 caps one pass at 20 IDs, so any beyond that are
                // left for a later call.
                string sql = @"SELECT ProductK.prlbID FROM ProductK LEFT OUTER JOIN
                        ProductLb ON ProductK.prlbID = ProductLb.LB_ID where ProductLb.LB_ID is null
                        Group by ProductK.prlbID  LIMIT 0,20";
                DataTable dt = DataHelperLocal.GetDataTable(sql);
                // With nothing missing, or no result table, no remote query is made.
                if (dt == null || dt.Rows.Count == 0) return;
                // Builds the comma-separated list for the IN clause; for missing IDs 12 and 15 the
                // loop yields "12,15", each value going through ConvertToInt64 before it is turned
                // into text.
                string inStr = "";
                foreach (DataRow dr in dt.Rows)
                {
                    if (inStr != "") inStr += ",";
                    inStr += CommonFun.ConvertToInt64(dr["prlbID"]).ToString();
                }
                // Fetches the listed categories from the remote t_GoodsClass with the columns
                // SetPosBase_GoodsClass reads; that method is then called with hDataType 2 and
                // isClearOld false, so existing ProductLb rows are not marked deleted.
                sql = @"SELECT a.FItemID,a.FParentID,a.FNumber, a.FName, a.FDeleted, a.FCorpID, a.FFreshType, a.FModifyTime
		                FROM dbo.t_GoodsClass a where a.FItemID in (" + inStr + ")";
                // The appended statement with where 1 = 0 returns an empty table carrying
                // FLastTime and FPageCount, so ds.Tables[1] exists but has no rows;
                // SetPosBase_GoodsClass therefore saves the categories without recording a sync
                // marker.
                sql += " Select 0 as FLastTime,1 as FPageCount where 1 = 0";
                //执行
                DataSet ds = SysWcfService.GetPosDataSetBySql(sql);
                //保存商品分类
                SetPosBase_GoodsClass(ds, 2,false);
            }
            catch (Exception error)
            {
                // Failures, including errors from the remote call, are only logged; the method has
                // no return value, so callers cannot tell whether the repair happened.
                if(SetLog!=null)
                    SetLog(DateTime.Now.ToString() + "SetPosBase_GoodsClassCheck出错:" + error.Message +"\r\n");
            }//end Try
        }

        /// <summary>
        /// For each active share row in Tables[0], deletes local goods and categories that came
        /// from the share's source company (FSubCorpID) but are not owned by this company, all in
        /// one transaction; Tables[1] is then recorded as the marker.
        /// </summary>
        private void SetGoodsGroup(DataSet ds, int hDataType)
        {
            DataTable dt = ds.Tables[0];
            // An empty download returns before any connection is opened, so no marker is recorded.
            if (dt.Rows.Count == 0) return;
            SQLiteConnection con;
            // The connection and transaction are created before the try block, so a failure to
            // open propagates to the caller instead of being logged.
            con = new SQLiteConnection(SysVar.sLocalCon);
            con.Open();
            SQLiteTransaction trans = con.BeginTransaction();
            try
            {
                // Two DELETE statements share one command text; ExecuteNonQuery reports the rows
                // removed by both together, e.g. 3 goods and 1 category give 4.
                string sql = @"delete from ProductK where FSourceCorpID=@FSourceCorpID and FCorpID <> @FCorpID;
                                delete from ProductLb where FSourceCorpID=@FSourceCorpID and FCorpID <> @FCorpID;";
                int ire = 0;
                bool bIsSucc = true;
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows flagged FDeleted > 0 are skipped entirely and do not affect bIsSucc; if
                    // every row is skipped, bIsSucc stays true.
                    if (CommonFun.ConvertToInt(dr["FDeleted"]) > 0) continue; // 如果是没有选择的
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    cmd.CommandText = sql;
                    // The company ID from the downloaded row selects what to delete, while the
                    // FCorpID <> condition with SysVar.iCorpID keeps rows owned by this company.
                    cmd.Parameters.Add("FSourceCorpID", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FSubCorpID"]);
                    cmd.Parameters.Add("FCorpID", DbType.Int32).Value = SysVar.iCorpID;
                    cmd.CommandTimeout = 0;

                    ire = cmd.ExecuteNonQuery();
                    // A share with nothing left to delete marks the batch unsuccessful, which
                    // suppresses the marker update below even though the other deletes are still
                    // committed.
                    if (ire <= 0) bIsSucc = false;
                }
                // Commit runs before the marker is recorded, so a failed commit throws past the
                // marker step.
                trans.Commit();
                //更新成功并
                DataTable dtRTime = ds.Tables[1];
                if (bIsSucc && dtRTime.Rows.Count > 0)
                {
                    // null is passed in place of a last-ID table, unlike the save methods that
                    // pass the highest local key.
                    SysDataService.SetDataExchange(dtRTime, null, hDataType);
                }
            }
            catch (Exception error)
            {
                // Errors are logged, not rethrown, so the caller gets no signal of failure.
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "下载会员共享设置异常:" + error.Message + "\r\n");
            }
            finally
            {
                // Runs on every path once the connection is open, including after an exception.
                con.Close();
                con = null;
            }
        }

        /// <summary>
        /// Same pattern as SetGoodsGroup, applied to VIP_UserInfo: for each active share row,
        /// removes members whose FSourceCorpID is the share's FSubCorpID and whose FCorpID differs
        /// from this company's.
        /// </summary>
        private void SetMemberGroup(DataSet ds, int hDataType)
        {
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0) return;

            SQLiteConnection con;
            con = new SQLiteConnection(SysVar.sLocalCon);
            con.Open();
            SQLiteTransaction trans = con.BeginTransaction();
            try
            {
                string sql = "delete from VIP_UserInfo where FSourceCorpID=@FSubCorpID and FCorpID <> @FCorpID";
                int ire = 0;
                bool bIsSucc = true;
                foreach (DataRow dr in dt.Rows)
                {
                    if (CommonFun.ConvertToInt(dr["FDeleted"]) > 0) continue; // 如果是没有选择的
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("FSubCorpID", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FSubCorpID"]);
                    cmd.Parameters.Add("FCorpID", DbType.Int32).Value = SysVar.iCorpID;
                    cmd.CommandTimeout = 0;

                    ire = cmd.ExecuteNonQuery();
                    // A share with zero members to delete marks the batch unsuccessful and skips
                    // the marker, but the commit still happens.
                    if (ire <= 0) bIsSucc = false;
                }
                trans.Commit();
                //更新成功并
                DataTable dtRTime = ds.Tables[1];
                if (bIsSucc && dtRTime.Rows.Count > 0)
                {
                    // As in SetGoodsGroup, no last-ID table is passed with the marker.
                    SysDataService.SetDataExchange(dtRTime, null, hDataType);
                }
            }
            catch (Exception error)
            {
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "下载会员共享设置异常:" + error.Message + "\r\n");
            }
            finally
            {
                con.Close();
                con = null;
            }
        }

        //保存page数据
        private void SetPosPage_Goods(DataSet ds1, int iType, bool isClearOld)
        {
            try
            {
                // Tables[0] holds the first page of goods and Tables[1] one row with FPageCount
                // and FLastTime; further pages are fetched from the service by page index,
                // starting at 1.
                DataTable dtData = ds1.Tables[0];
                DataTable dtPage = ds1.Tables[1];
                // With no goods on the first page, nothing is cleared, no further pages are
                // fetched and nothing is sent to the scales.
                if (dtData.Rows.Count == 0) return;
                // Rows[0] throws if the page table is empty; the catch below logs it.
                int iPageCount = CommonFun.ConvertToInt(dtPage.Rows[0]["FPageCount"]);
                bool bPages = true;
                if (isClearOld)
                {
                        // Marks every local goods row with isuse = -1 before saving, through
                        // DataHelperLocal outside any transaction; this method does not undo the
                        // mark if a later page fails.
                        string sql = "Update ProductK Set isuse = -1";
                        DataHelperLocal.ExecuteSQL(sql);
                }

                //3,判断是否为页数是否是只有一页
                if (iPageCount <= 1)
                {
                    // A single page is saved with the final flag true straight away; its return
                    // value is not used.
                    SysGoodsService.SetPosBase_Goods(ds1, iType, true);
                }
                else
                {
                    // With several pages, the first is saved with the flag false and its result
                    // seeds bPages.
                    bPages = SysGoodsService.SetPosBase_Goods(ds1, iType, false);
                }
                // Fetches pages 1 to iPageCount-1; with iPageCount 3 the loop requests page 1
                // (flag false, result ANDed into bPages) and page 2 (last page, flag bPages). With
                // iPageCount 1 or 0 the loop does not run.
                for (int iPage = 1; iPage < iPageCount; iPage++)
                {
                    DataSet dsPage = SysWcfService.GetPosBaseInfoDs(iType, iPage);
                    // The last flag is true only on the final page (iPage + 1 == iPageCount) and only
                    // when every earlier page was saved, so any finalising work in SetPosBase_Goods
                    // runs once, after every page has been written.
                    if (iPageCount == (iPage + 1))
                    {
                        SysGoodsService.SetPosBase_Goods(dsPage, iType, bPages);
                    }
                    else
                    {
                        // The call sits before && bPages, so later pages are still saved after an
                        // earlier page failed; reversing the operands would skip them by
                        // short-circuit.
                        bPages = SysGoodsService.SetPosBase_Goods(dsPage, iType, false) && bPages;
                    }
                }
                //记录时间戳
                long FLastTime = CommonFun.ConvertToInt64(dtPage.Rows[0]["FLastTime"]);
                // The timestamp comes from the first page's table and is passed to
                // SysGoodsScale.SendToScales; the scale object's log messages are routed back
                // through DataExc_SetLog.
                SysGoodsScale sgs = new SysGoodsScale();
                sgs.SetLog += new SysGoodsScale.setLog(DataExc_SetLog);
                sgs.SendToScales(FLastTime);
                //更新本地商品图片
                SetVelleRaHandle(0x90F0);
                // Local goods images are refreshed only if the scale step returns without
                // throwing.
                SysGoodsService.SetGoodsLocaleImg();
            }
            catch (Exception error)
            {
                // The log line includes iType, so failures of different goods downloads appear
                // with their type.
                if (SetLog != null) SetLog(DateTime.Now.ToString() + iType.ToString() + ":SetPosPage_Goods-》" + error.Message + "\r\n");
            }
        }

        /// <summary>
        /// Public forwarder, subscribed to SysGoodsScale.setLog in SetPosPage_Goods, so scale
        /// messages reach this class's SetLog; messages are dropped when no SetLog handler is
        /// attached.
        /// </summary>
        public void DataExc_SetLog(string msg)
        {
            if (SetLog != null) SetLog(msg);
        }
        //保存商品分类
        private bool SetPosBase_GoodsClass(DataSet ds, int hDataType,bool isClearOld)
        {
            // Starts false, so a partial write, an empty marker table or an exception all make the
            // method return false; an empty download returns true at once.
            bool bDataTimeUpd = false;
            DataTable dtData = ds.Tables[0];
            if (dtData.Rows.Count == 0) return true;
            if(isClearOld)
            {
                // Marks all local categories deleted through a separate connection outside the
                // transaction below; rows the download rewrites take the server's FDeleted, and
                // the rest stay at -1.
                string sql = "Update ProductLb Set FDeleted = -1";
                DataHelperLocal.ExecuteSQL(sql);
            }
            SQLiteConnection con;
            con = new SQLiteConnection(SysVar.sLocalCon);
            con.Open();
            SQLiteTransaction trans = con.BeginTransaction();
            try
            {
                // INSERT OR REPLACE overwrites an existing row that conflicts on a unique key
                // instead of failing, so a category downloaded twice is updated; lb_jb is always
                // written as 1.
                string sql = @"Insert Or Replace into ProductLb(LB_ID, lb_zdm, lb_mc, ParentID,lb_jb,FDeleted,FCorpID,FSourceCorpID,FFreshType,FModifyTime)
	                            values(@FItemID,@FNumber,@FName,@FParentID,1,@FDeleted,@FCorpID,@FSourceCorpID,@FFreshType,@FModifyTime)";

                int ire = 0;
                bool bIsSucc = true;
                foreach (DataRow dr in dtData.Rows)
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("FItemID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FItemID"]);
                    cmd.Parameters.Add("FNumber", DbType.String).Value = CommonFun.ConvertToString(dr["FNumber"]);
                    cmd.Parameters.Add("FName", DbType.String).Value = CommonFun.ConvertToString(dr["FName"]);
                    cmd.Parameters.Add("FParentID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FParentID"]);
                    cmd.Parameters.Add("FDeleted", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FDeleted"]);
                    // FCorpID is the local company from SysVar.iCorpID, while the row's own
                    // FCorpID is kept in FSourceCorpID; SetGoodsGroup relies on these two columns
                    // when it removes shared categories.
                    cmd.Parameters.Add("FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    cmd.Parameters.Add("FSourceCorpID", DbType.Int16).Value =CommonFun.ConvertToInt(dr["FCorpID"]);
                    cmd.Parameters.Add("FFreshType", DbType.Int16).Value =CommonFun.ConvertToInt(dr["FFreshType"]);
                    cmd.Parameters.Add("FModifyTime", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FModifyTime"]);
                    cmd.CommandTimeout = 0;
                    ire = cmd.ExecuteNonQuery();
                    // Any row reporting no change marks the batch unsuccessful, which blocks the
                    // marker update but not the commit.
                    if (ire <= 0) bIsSucc = false;
                }
                trans.Commit();
                //更新成功并
                DataTable dtRTime = ds.Tables[1];
                if (bIsSucc && dtRTime.Rows.Count > 0)
                {
                    // The highest local LB_ID is passed to SetDataExchange as the FLastID table
                    // alongside the marker rows.
                    sql = "Select Max(LB_ID) as FLastID from ProductLb";
                    DataTable dt1 = DataHelperLocal.GetDataTable(sql);
                    if (dt1.Rows.Count > 0) bDataTimeUpd = SysDataService.SetDataExchange(dtRTime, dt1, hDataType);

                }
            }
            catch (Exception error)
            {
                if (SetLog!=null) SetLog(DateTime.Now.ToString() + "下载保存商品分类异常:" + error.Message + "\r\n");
                // Rollback runs only while the transaction still has a connection; if the error
                // came from the marker step after Commit, the committed rows stay saved.
                if (trans.Connection != null) trans.Rollback();
            }
            finally
            {
                con.Close();
                con = null;
            }
            // True only if the marker was recorded, so SetPosBase_GoodsClassCheck, whose marker
            // table is empty, always gets false back here.
            return bDataTimeUpd;
        }

        //保存用户资料
        private bool SetPosBase_User(DataSet ds, int hDataType)
        {
            // Stores downloaded operators in handlers: FItemID becomes haID, FNumber hazdm and
            // FName hamc, and the password is written as received.
            bool bDataTimeUpd = false;
            DataTable dtData = ds.Tables[0];
            if (dtData.Rows.Count == 0) return true; //如果没有数据
            SQLiteConnection con;
            con = new SQLiteConnection(SysVar.sLocalCon);
            con.Open();
            SQLiteTransaction trans = con.BeginTransaction();
            try
            {
                string sql = @"Insert Or Replace into handlers(haID, hazdm, hamc,password,FCorpID,uses_name)
	                            values(@haID,@hazdm,@hamc,@password,@FCorpID,@uses_name)";

                int ire = 0;
                bool bIsSucc = true;
                foreach (DataRow dr in dtData.Rows)
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("haID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FItemID"]);
                    cmd.Parameters.Add("hazdm", DbType.String).Value = CommonFun.ConvertToString(dr["FNumber"]);
                    cmd.Parameters.Add("hamc", DbType.String).Value = CommonFun.ConvertToString(dr["FName"]);
                    cmd.Parameters.Add("password", DbType.String).Value =CommonFun.ConvertToString(dr["FPassword"]);
                    // Unlike categories and warehouses, FCorpID here is copied from the downloaded
                    // row instead of being set to SysVar.iCorpID.
                    cmd.Parameters.Add("FCorpID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                    cmd.Parameters.Add("uses_name", DbType.String).Value = CommonFun.ConvertToString(dr["FUses_name"]);
                    cmd.CommandTimeout = 0;
                    ire = cmd.ExecuteNonQuery();
                    if (ire <= 0) bIsSucc = false;
                }
                trans.Commit();
                //更新成功并
                DataTable dtRTime = ds.Tables[1];
                if (bIsSucc && dtRTime.Rows.Count > 0)
                {
                    // Max(haID) over the whole table is the last ID passed with the marker.
                    sql = "Select Max(haID) as FLastID from handlers";
                    DataTable dt1 = DataHelperLocal.GetDataTable(sql);
                    if (dt1.Rows.Count > 0) bDataTimeUpd = SysDataService.SetDataExchange(dtRTime, dt1, hDataType);

                }
            }
            catch (Exception error)
            {
                if (SetLog!=null) SetLog(DateTime.Now.ToString() + "下载用户资料异常:" + error.Message + "\r\n");
                // Same rollback rule as SetPosBase_GoodsClass: a transaction already committed is
                // not rolled back.
                if (trans.Connection != null) trans.Rollback();
            }
            finally
            {
                con.Close();
                con = null;
            }
            return bDataTimeUpd;
        }
        //记录用户权限
        private bool SetPosBase_UserRight(DataSet ds, int hDataType)
        {
            // Stores each user's till permissions in ha_RestrictPos, one row per FUserID, with
            // most columns as boolean switches; an empty download returns true.
            bool bDataTimeUpd = false;
            DataTable dtData = ds.Tables[0];
            if (dtData.Rows.Count == 0) return true; //如果没有数据
           SQLiteConnection con;
            con = new SQLiteConnection(SysVar.sLocalCon);
            con.Open();
            SQLiteTransaction trans = con.BeginTransaction();
            try
            {
                // The column list and the VALUES list pair by position, so a new permission needs
                // an entry in both and a matching parameter below.
                string sql = @"Insert Or Replace into ha_RestrictPos(MPos_haID, FItemID, mChanegelsj, mClearMoney, mReturnPrs, mOpenMoneyBox, 
                    mOnePr_Agio, mCancelOrder, mPrinBjMore, mSystemSetup, mDeleteARow,mHanguppOrder, mPreferential,  
                    mOrderAgio, mPr_Largess, mChangeDjBz,mPrinDataBz, mUserKey_Bz, mPosOrderBz, mField_01, mField_02, 
                    mField_03, mField_04, mField_05, mField_06, mField_07, mField_08, mMaxPr_Agio, mMaxOrderJe,mPurAmount,
                    mDepositRet,mFSeeStc,mDepositeTime)
                    values(@MPos_haID, @FItemID, @mChanegelsj, @mClearMoney, @mReturnPrs, @mOpenMoneyBox, 
                    @mOnePr_Agio, @mCancelOrder, @mPrinBjMore, @mSystemSetup, @mDeleteARow,@mHanguppOrder, @mPreferential,  
                    @mOrderAgio, @mPr_Largess, @mChangeDjBz,@mPrinDataBz, @mUserKey_Bz, @mPosOrderBz, @mField_01, @mField_02, 
                    @mField_03, @mField_04, @mField_05, @mField_06, @mField_07, @mField_08, @mMaxPr_Agio, @mMaxOrderJe,
                    @mPurAmount,@mDepositRet,@mFSeeStc,@mDepositeTime)";
                int ire = 0;
                bool bIsSucc = true;
                foreach (DataRow dr in dtData.Rows)
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    cmd.CommandText = sql;
                    // MPos_haID and FItemID are both bound to the same FUserID value.
                    cmd.Parameters.Add("MPos_haID", DbType.Int64).Value =CommonFun.ConvertToInt(dr["FUserID"]);
                    cmd.Parameters.Add("FItemID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FUserID"]);
                    cmd.Parameters.Add("mChanegelsj", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mChanegelsj"]);
                    cmd.Parameters.Add("mClearMoney", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mClearMoney"]);
                    cmd.Parameters.Add("mReturnPrs", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mReturnPrs"]);
                    cmd.Parameters.Add("mOpenMoneyBox", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mOpenMoneyBox"]);
                    cmd.Parameters.Add("mOnePr_Agio", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mOnePr_Agio"]);
                    cmd.Parameters.Add("mCancelOrder", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mCancelOrder"]);
                    cmd.Parameters.Add("mPrinBjMore", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mPrinBjMore"]);
                    cmd.Parameters.Add("mSystemSetup", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mSystemSetup"]);
                    cmd.Parameters.Add("mDeleteARow", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mDeleteARow"]);
                    cmd.Parameters.Add("mHanguppOrder", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mHanguppOrder"]);
                    cmd.Parameters.Add("mPreferential", DbType.Boolean).Value =CommonFun.ConvertToBoolean(dr["mPreferential"]);
                    cmd.Parameters.Add("mOrderAgio", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mOrderAgio"]);
                    cmd.Parameters.Add("mPr_Largess", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mPr_Largess"]);
                    cmd.Parameters.Add("mChangeDjBz", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mChangeDjBz"]);
                    cmd.Parameters.Add("mPrinDataBz", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mPrinDataBz"]);
                    cmd.Parameters.Add("mUserKey_Bz", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mUserKey_Bz"]);
                    cmd.Parameters.Add("mPosOrderBz", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mPosOrderBz"]);
                    cmd.Parameters.Add("mField_01", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mField_01"]);
                    cmd.Parameters.Add("mField_02", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mField_02"]);
                    cmd.Parameters.Add("mField_03", DbType.Boolean).Value =CommonFun.ConvertToBoolean(dr["mField_03"]);
                    cmd.Parameters.Add("mField_04", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mField_04"]);
                    cmd.Parameters.Add("mField_05", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mField_05"]);
                    cmd.Parameters.Add("mField_06", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mField_06"]);
                    cmd.Parameters.Add("mField_07", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mField_07"]);
                    cmd.Parameters.Add("mField_08", DbType.Boolean).Value =CommonFun.ConvertToBoolean(dr["mField_08"]);
                    // mMaxPr_Agio and mMaxOrderJe are the only decimal columns; every other
                    // permission goes through ConvertToBoolean.
                    cmd.Parameters.Add("mMaxPr_Agio", DbType.Decimal).Value =CommonFun.ConvertToDecimal(dr["mMaxPr_Agio"]);
                    cmd.Parameters.Add("mMaxOrderJe", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["mMaxOrderJe"]);
                    cmd.Parameters.Add("mPurAmount", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mPurAmount"]);
                    cmd.Parameters.Add("mDepositRet", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mDepositRet"]);
                    cmd.Parameters.Add("mFSeeStc", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mFSeeStc"]);
                    cmd.Parameters.Add("mDepositeTime", DbType.Boolean).Value = CommonFun.ConvertToBoolean(dr["mDepositeTime"]);
                    cmd.CommandTimeout = 0;
                    ire = cmd.ExecuteNonQuery();
                    if (ire <= 0) bIsSucc = false;
                }
                trans.Commit();
                //更新成功并
                DataTable dtRTime = ds.Tables[1];
                if (bIsSucc && dtRTime.Rows.Count > 0)
                {
                    // The highest MPos_haID, the largest user ID with stored permissions, is the
                    // last ID recorded with the marker.
                    sql = "Select Max(MPos_haID) as FLastID from ha_RestrictPos";
                    DataTable dt1 = DataHelperLocal.GetDataTable(sql);
                    if (dt1.Rows.Count > 0) bDataTimeUpd = SysDataService.SetDataExchange(dtRTime, dt1, hDataType);

                }
            }
            catch (Exception error)
            {
                // The rollback runs before logging here; a committed transaction is left as is.
                if (trans.Connection != null) trans.Rollback();
                if (SetLog!=null) SetLog(DateTime.Now.ToString() + "下载用户权限异常:" + error.Message + "\r\n");
            }
            finally
            {
                con.Close();
                con = null;
            }
            return bDataTimeUpd;
        }
        //记录仓库资料
        private bool SetPosBase_Stock(DataSet ds, int hDataType)
        {
            // Stores warehouses in Storage, with FCorpID set to the local company and the
            // advertising URL fields and mall shop ID copied from the download; an empty download
            // returns true.
            bool bDataTimeUpd = false;
            DataTable dtData = ds.Tables[0];
            if (dtData.Rows.Count == 0) return true; //如果没有数据
            SQLiteConnection con;
            con = new SQLiteConnection(SysVar.sLocalCon);
            con.Open();
            SQLiteTransaction trans = con.BeginTransaction();
            try
            {
                string sql = @"Insert Or Replace into Storage(stid, stbm, stmc,FCorpID,FAdvUrl,FAdvUrlFlag,FAdvUrlShop,FMallShopID)
	                        values(@stid,@stbm,@stmc,@FCorpID,@FAdvUrl,@FAdvUrlFlag,@FAdvUrlShop,@FMallShopID)";
                int ire = 0;
                bool bIsSucc = true;
                foreach (DataRow dr in dtData.Rows)
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("@stid", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FItemID"]);
                    cmd.Parameters.Add("@stbm", DbType.String).Value = CommonFun.ConvertToString(dr["FNumber"]);
                    cmd.Parameters.Add("@stmc", DbType.String).Value = CommonFun.ConvertToString(dr["FName"]);
                    cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    cmd.Parameters.Add("@FAdvUrl", DbType.String).Value = CommonFun.ConvertToString(dr["FAdvUrl"]);
                    cmd.Parameters.Add("@FAdvUrlFlag", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FAdvUrlFlag"]);
                    cmd.Parameters.Add("@FAdvUrlShop", DbType.String).Value =CommonFun.ConvertToString(dr["FAdvUrlShop"]);
                    cmd.Parameters.Add("@FMallShopID", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FMallShopID"]);
                    cmd.CommandTimeout = 0;
                    ire = cmd.ExecuteNonQuery();
                    // A warehouse row reporting no change blocks the marker update, though the
                    // commit still happens.
                    if (ire <= 0) bIsSucc = false;
                }
                trans.Commit();
                //更新成功并
                DataTable dtRTime = ds.Tables[1];
                if (bIsSucc && dtRTime.Rows.Count > 0)
                {
                    // Max(stid) over the whole table is the last ID passed with the marker.
                    sql = "Select Max(stid) as FLastID from Storage";
                    DataTable dt1 = DataHelperLocal.GetDataTable(sql);
                    if (dt1.Rows.Count > 0) bDataTimeUpd = SysDataService.SetDataExchange(dtRTime, dt1, hDataType);

                }
            }
            catch (Exception error)
            {
                if (trans.Connection != null) trans.Rollback();
                if (SetLog!=null) SetLog(DateTime.Now.ToString() + "下载仓库异常:" + error.Message + "\r\n");
            }
            finally
            {
                con.Close();
                con = null;
            }
            // True only when every row was written and the marker was recorded.
            return bDataTimeUpd;
        }
    }
}
