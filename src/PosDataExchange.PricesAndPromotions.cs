/*
 * Copies server data into the local SQLite database: employees, price adjustments, member deposit
 * rules, sales promotions, brands and point adjustments. Each SetPosBase method upserts the first
 * table's rows with Insert Or Replace, all in one transaction on a new connection, and takes the
 * company ID, and for some tables the stock ID, from SysVar. When every row reported a change and
 * the second table has rows, it reads the largest local ID and returns the result of
 * SysDataService.SetDataExchange. The SetPosPage methods fetch later pages through SysWcfService
 * and let only the last page report that ID.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

namespace NorlaDor
{
    partial class PosDataExchange
    {
        #region 营业员
        //保存营业员
        private bool SetPosBase_Employee(DataSet ds, int hDataType)
        {
            // bRes is set only by the SetDataExchange call below. So after a committed save, the
            // method returns false when a row reported no change or the second table is empty. An
            // empty first table returns true before any connection is opened.
            bool bRes = false;
            DataTable dtMaster = ds.Tables[0];
            if (dtMaster.Rows.Count == 0)
                return true;
            // Open and BeginTransaction sit outside the try, so a failure to open the local
            // database goes to the caller instead of the log.
            SQLiteConnection SqlConn = new SQLiteConnection(SysVar.sLocalCon);
            SqlConn.Open();
            SQLiteTransaction sqlTran = SqlConn.BeginTransaction();
            try
            {
                string strSQL = @"Insert Or Replace into Employee(EmID, emzdm, emmc,FCorpID,FDeleted,emtelepho,FState)
	                        values(@EmID, @emzdm, @emmc,@FCorpID,@FDeleted,@emtelepho,@FState)";
                int iRes = 0;
                bool bOK = true;
                // A new command is built for each row, all on the same transaction, so an
                // exception before Commit lets the catch roll back every row written so far.
                foreach (DataRow dr in dtMaster.Rows)
                {
                    SQLiteCommand Cmd = new SQLiteCommand();
                    Cmd.Connection = SqlConn;
                    Cmd.Transaction = sqlTran;
                    Cmd.CommandText = strSQL;

                    // Server columns map to other local names: FItemID goes into EmID, FNumber
                    // into emzdm and FName into emmc. FCorpID is never read from the row; it is
                    // always SysVar.iCorpID.
                    Cmd.Parameters.Add("@EmID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FItemID"]);
                    Cmd.Parameters.Add("@emzdm", DbType.String).Value = CommonFun.ConvertToString(dr["FNumber"]);
                    Cmd.Parameters.Add("@emmc", DbType.String).Value = CommonFun.ConvertToString(dr["FName"]);
                    Cmd.Parameters.Add("@emtelepho", DbType.String).Value = CommonFun.ConvertToString(dr["FTelephone"]);
                    Cmd.Parameters.Add("@FDeleted", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FDeleted"]);
                    Cmd.Parameters.Add("@FState", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FState"]);
                    Cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    // A timeout of 0 removes the time limit, so a slow or locked database makes
                    // the call wait rather than fail.
                    Cmd.CommandTimeout = 0;
                    iRes = Cmd.ExecuteNonQuery();
                    // A count of 0 or less only clears bOK. The loop still goes on, and the commit
                    // below keeps the rows that did apply.
                    if (iRes <= 0)
                        bOK = false;
                }
                // Once committed, a later failure in the ID lookup or the exchange call no longer
                // undoes the saved rows.
                sqlTran.Commit();

                DataTable dtDetail = ds.Tables[1];
                if (bOK && dtDetail.Rows.Count > 0)
                {
                    // Max(EmID) is taken over the whole local table, not only this batch, so rows
                    // kept from earlier downloads can set it.
                    strSQL = "Select Max(EmID) as FLastID from Employee";
                    DataTable dtid = DataHelperLocal.GetDataTable(strSQL);
                    if (dtid.Rows.Count > 0)
                        bRes = SysDataService.SetDataExchange(dtDetail, dtid, hDataType);
                }
            }
            catch (Exception ex)
            {
                // Both pre-commit and post-commit failures land here. The Connection check limits
                // Rollback to a transaction that still has its connection. The error is only
                // logged, so the caller gets false.
                if (sqlTran.Connection != null) sqlTran.Rollback();
                if (SetLog != null)
                    SetLog(DateTime.Now.ToString() + "下载导购员异常:" + ex.Message + "\r\n");
            }
            finally
            {
                // Runs on both the success and the error path, so the connection opened above is
                // always closed once the try is entered.
                SqlConn.Close();
                SqlConn = null;
            }
            return bRes;
        }
        #endregion

        #region 保存调价信息
        /// <summary>
        /// Pages a multi-page download. ds1 is already page 0, so the loop fetches only pages 1 to
        /// FPageCount-1. For example, FPageCount 3 saves ds1, then fetches pages 1 and 2, and only
        /// page 2 reports the last ID. A failed page is logged inside the save and the loop goes on,
        /// but then the last page reports no ID.
        /// </summary>
        private void SetPosPage_AdjPrice(DataSet ds1, int iType)
        {
            try
            {
                // Table 1 carries FPageCount, and SetPosBase_AdjPrice passes that same table on as
                // its detail. If table 1 has no rows, Rows[0] throws and the catch logs it.
                DataTable dt = ds1.Tables[0];
                DataTable dtPage = ds1.Tables[1];
                if (dt.Rows.Count == 0)
                    return;
                //记录总页数
                int iPageCount = CommonFun.ConvertToInt(dtPage.Rows[0]["FPageCount"]);
                // Stays true while every page before the last one is saved; otherwise the last
                // page reports no ID, so the next sync fetches the pages again.
                bool bPages = true;
                // A count of 1, or 0 from a missing value, saves ds1 with the ID report on. The
                // loop below then never runs, because 1 < 1 and 1 < 0 are both false.
                if (iPageCount <= 1)
                {
                    SetPosBase_AdjPrice(ds1, iType, true);
                }
                else
                {
                    //保存第一页数据
                    bPages = SetPosBase_AdjPrice(ds1, iType, false);
                }
                //获取第2/4页
                for (int i = 1; i < iPageCount; i++)
                {
                    // Pages are fetched one at a time by number. An exception here jumps to the
                    // catch, which skips the remaining pages and the ID report.
                    DataSet dsPage = SysWcfService.GetPosBaseInfoDs(iType, i);
                    if (iPageCount == i + 1)
                    {
                        //最后一页，固定数据
                        SetPosBase_AdjPrice(dsPage, iType, bPages);//基础数据，全部更新
                    }
                    else
                    {
                        // The save comes first so it still runs after an earlier page failed.
                        // Written as bPages && save, short-circuiting would skip saving every page
                        // after the first failure.
                        bPages = SetPosBase_AdjPrice(dsPage, iType, false) && bPages;
                    }
                }

            }
            catch (Exception ex)
            {
                // Only logs. Pages saved before the failure stay committed because each page
                // commits on its own.
                if (SetLog != null)
                    SetLog(DateTime.Now.ToString() + "下载调价异常:" + ex.Message + "\r\n");
            }
        }
        //保存调价
        private bool SetPosBase_AdjPrice(DataSet ds, int hDataType, bool isSaveLog)
        {
            // Unlike the employee save, bRes takes bOK right after the commit. Without an ID
            // report, the result still says whether every row changed, and the paging caller
            // relies on this for pages before the last.
            bool bRes = false;
            DataTable dtMaster = ds.Tables[0];
            if (dtMaster.Rows.Count == 0)
                return true;
            SQLiteConnection SqlConn = new SQLiteConnection(SysVar.sLocalCon);
            SqlConn.Open();
            SQLiteTransaction sqlTran = SqlConn.BeginTransaction();
            try
            {
                string strSQL = @"Insert Or Replace into y_AdjPriceDetail(MEntryID, FStockID, MInterID, FGoodID, FPrice, FStarTime, FEndTime, FState, FDataType, FCorpID) values(@MEntryID, @FStockID, @MInterID, @FGoodID, @FPrice, @FStarTime, @FEndTime, @FState, @FDataType, @FCorpID)";
                int iRes = 0;
                bool bOK = true;
                foreach (DataRow dr in dtMaster.Rows)
                {
                    SQLiteCommand Cmd = new SQLiteCommand();
                    Cmd.Connection = SqlConn;
                    Cmd.Transaction = sqlTran;
                    Cmd.CommandText = strSQL;

                    // MEntryID, MInterID and FGoodID come from the row, while FStockID and FCorpID
                    // come from SysVar whatever the server sent.
                    Cmd.Parameters.Add("@MEntryID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["MEntryID"]);
                    Cmd.Parameters.Add("@FStockID", DbType.Int64).Value = SysVar.iStockID;
                    Cmd.Parameters.Add("@MInterID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["MInterID"]);
                    Cmd.Parameters.Add("@FGoodID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FGoodID"]);
                    Cmd.Parameters.Add("@FPrice", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPrice"]);
                    Cmd.Parameters.Add("@FStarTime", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FStarTime"]);
                    Cmd.Parameters.Add("@FEndTime", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FEndTime"]);
                    Cmd.Parameters.Add("@FState", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FState"]);
                    Cmd.Parameters.Add("@FDataType", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FDataType"]);
                    Cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    Cmd.CommandTimeout = 0;
                    // Each upsert runs inside the transaction opened above. A failure stays
                    // uncommitted until the Commit below.
                    iRes = Cmd.ExecuteNonQuery();
                    if (iRes <= 0)
                        bOK = false;
                }
                sqlTran.Commit();
                bRes = bOK;
                DataTable dtDetail = ds.Tables[1];
                // isSaveLog is false on every page but the last of a multi-page download, and also
                // on the last if an earlier page failed. So each download makes at most one
                // SetDataExchange call.
                if (bOK && dtDetail.Rows.Count > 0 && isSaveLog)
                {
                    // The maximum covers the whole local table, so leftover rows from earlier
                    // downloads can raise FLastID above this batch.
                    strSQL = "Select Max(MEntryID) as FLastID from y_AdjPriceDetail";
                    DataTable dtid = DataHelperLocal.GetDataTable(strSQL);
                    if (dtid.Rows.Count > 0)
                        bRes = SysDataService.SetDataExchange(dtDetail, dtid, hDataType);
                }
            }
            catch (Exception ex)
            {
                // Logged before the rollback, so the message is written even if Rollback itself
                // throws.
                if (SetLog != null)
                    SetLog(DateTime.Now.ToString() + "下载调价异常:" + ex.Message);
                if (sqlTran.Connection != null) sqlTran.Rollback();
            }
            finally
            {
                SqlConn.Close();
                SqlConn = null;
            }
            return bRes;
        }
        #endregion

        #region 会员充值规则
        private bool SetPosBase_MemberDepositGive(DataSet ds, int hDataType)
        {
            // Follows the employee rule: bRes changes only through SetDataExchange, so without an
            // ID report it stays false even after a successful commit. There is no paging flag, so
            // any batch with detail rows reports.
            bool bRes = false;
            DataTable dtMaster = ds.Tables[0];
            if (dtMaster.Rows.Count == 0)
                return true;
            SQLiteConnection SqlConn = new SQLiteConnection(SysVar.sLocalCon);
            SqlConn.Open();
            SQLiteTransaction sqlTran = SqlConn.BeginTransaction();
            try
            {
                string strSQL = @"Insert Or Replace into t_MemberDepositGive(FItemID,FCorpID,FClassID, FDataType,
                            FAmount,FGiveAmt,FBeginTime,FEndTime,FState,FAddingFlag, FDeleted)values(@FItemID,@FCorpID,
	                        @FClassID, @FDataType,@FAmount,@FGiveAmt,@FBeginTime,@FEndTime,@FState,@FAddingFlag, @FDeleted)";
                int iRes = 0;
                bool bOK = true;
                foreach (DataRow dr in dtMaster.Rows)
                {
                    SQLiteCommand Cmd = new SQLiteCommand();
                    Cmd.Connection = SqlConn;
                    Cmd.Transaction = sqlTran;
                    Cmd.CommandText = strSQL;

                    // Every value but FCorpID comes from the row. FItemID is also the column the
                    // Max lookup below reads back.
                    Cmd.Parameters.Add("@FItemID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FItemID"]);
                    Cmd.Parameters.Add("@FClassID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FClassID"]);
                    Cmd.Parameters.Add("@FDataType", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FDataType"]);
                    // Amounts are bound as Decimal and the begin and end times as DateTime, after
                    // conversion by CommonFun.
                    Cmd.Parameters.Add("@FAmount", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FAmount"]);
                    Cmd.Parameters.Add("@FGiveAmt", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FGiveAmt"]);
                    Cmd.Parameters.Add("@FState", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FState"]);
                    Cmd.Parameters.Add("@FEndTime", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FEndTime"]);
                    Cmd.Parameters.Add("@FBeginTime", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FBeginTime"]);
                    Cmd.Parameters.Add("@FAddingFlag", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FAddingFlag"]);
                    Cmd.Parameters.Add("@FDeleted", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FDeleted"]);
                    Cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;

                    Cmd.CommandTimeout = 0;
                    iRes = Cmd.ExecuteNonQuery();
                    if (iRes <= 0)
                        bOK = false;
                }
                // Rows from the loop become permanent here, even when bOK is false.
                sqlTran.Commit();

                DataTable dtDetail = ds.Tables[1];
                if (bOK && dtDetail.Rows.Count > 0)
                {
                    // FLastID is the largest FItemID in t_MemberDepositGive, read after the
                    // commit.
                    strSQL = "Select Max(FItemID) as FLastID from t_MemberDepositGive";
                    DataTable dtid = DataHelperLocal.GetDataTable(strSQL);
                    if (dtid.Rows.Count > 0)
                        bRes = SysDataService.SetDataExchange(dtDetail, dtid, hDataType);
                }
            }
            catch (Exception ex)
            {
                // Only logs and rolls back, and the method then returns false.
                if (SetLog != null)
                    SetLog(DateTime.Now.ToString() + "下载充值规则异常:" + ex.Message);
                if (sqlTran.Connection != null) sqlTran.Rollback();
            }
            finally
            {
                SqlConn.Close();
                SqlConn = null;
            }
            return bRes;
        }
        #endregion

        #region 保存当前促销
        /// <summary>
        /// Pages promotion downloads the same way SetPosPage_AdjPrice pages price adjustments: page
        /// 0 comes in ds1, pages 1 to FPageCount-1 are fetched, and only the last page may report
        /// the ID.
        /// </summary>
        private void SetPosPage_SalesProm(DataSet ds1, int iType)
        {
            try
            {
                DataTable dt = ds1.Tables[0];
                DataTable dtPage = ds1.Tables[1];
                if (dt.Rows.Count == 0)
                    return;
                //记录总页数
                int iPageCount = CommonFun.ConvertToInt(dtPage.Rows[0]["FPageCount"]);
                // Same role as bPages in SetPosPage_AdjPrice. A failed page before the last makes
                // the last page save without reporting.
                bool bPages = true;
                if (iPageCount <= 1)
                {
                    // A single page reports at once. The return value is not used here.
                    SetPosBase_SalesProm(ds1, iType, true);
                }
                else
                {
                    //保存第一页数据
                    bPages = SetPosBase_SalesProm(ds1, iType, false);
                }
                //获取第2/4页
                for (int i = 1; i < iPageCount; i++)
                {
                    // Each page comes back as its own DataSet with the same two-table shape, so
                    // SetPosBase_SalesProm can read it like ds1.
                    DataSet dsPage = SysWcfService.GetPosBaseInfoDs(iType, i);
                    if (iPageCount == i + 1)
                    {
                        //最后一页，固定数据
                        SetPosBase_SalesProm(dsPage, iType, bPages);//基础数据，全部更新
                    }
                    else
                    {
                        // The save runs before the && so later pages are still saved after one
                        // fails. For example, with 4 pages and page 1 failing, pages 2 and 3 are
                        // still saved, but page 3 does not report.
                        bPages = SetPosBase_SalesProm(dsPage, iType, false) && bPages;
                    }
                }

            }
            catch (Exception ex)
            {
                // Unlike the other paging methods, errors go to CommonFun.WriteTxtLog, prefixed
                // with the type number, instead of SetLog.
                CommonFun.WriteTxtLog(iType + ":" + ex.Message);
            }
        }
        //保存当前促销
        private bool SetPosBase_SalesProm(DataSet ds, int hDataType, bool isSaveLog)
        {
            // bRes follows bOK after the commit, as in the price adjustment save, so the paging
            // caller learns whether each page fully applied.
            bool bRes = false;
            DataTable dtMaster = ds.Tables[0];
            if (dtMaster.Rows.Count == 0)
                return true;
            SQLiteConnection SqlConn = new SQLiteConnection(SysVar.sLocalCon);
            SqlConn.Open();
            SQLiteTransaction sqlTran = SqlConn.BeginTransaction();
            try
            {
                // The column list and the values list must keep the same order when a column is
                // added. Thirty values are bound by name below.
                string strSQL = @"Insert Or Replace into t_SalesPromotion(FItemID, FStockID, FSchemeID, FRangeID, FJudgeID, FMin, FMax, FTypeID, FValue, FNumber,FName,FStartDate,FEndDate,FStartTime,FEndTime,FMonday,FTuesday,FWednesday,FThursday,FFriday,FSaturday,FSunday,FState,FCorpID,FBuyerID,FRangeExt,FObjectID,FCouponID,FSendCouponQty,FDateDays) values(@FItemID, @FStockID, @FSchemeID, @FRangeID, @FJudgeID, @FMin, @FMax, @FTypeID, @FValue, @FNumber,@FName,@FStartDate,@FEndDate,@FStartTime,@FEndTime,@FMonday,@FTuesday,@FWednesday,@FThursday,@FFriday,@FSaturday,@FSunday,@FState,@FCorpID,@FBuyerID,@FRangeExt,@FObjectID,@FCouponID,@FSendCouponQty,@FDateDays)";
                int iRes = 0;
                bool bOK = true;
                foreach (DataRow dr in dtMaster.Rows)
                {
                    SQLiteCommand Cmd = new SQLiteCommand();
                    Cmd.Connection = SqlConn;
                    Cmd.Transaction = sqlTran;
                    Cmd.CommandText = strSQL;

                    Cmd.Parameters.Add("@FItemID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FItemID"]);
                    // FStockID and FCorpID come from SysVar rather than the row, as in the price
                    // and point saves.
                    Cmd.Parameters.Add("@FStockID", DbType.Int64).Value = SysVar.iStockID;
                    Cmd.Parameters.Add("@FSchemeID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FSchemeID"]);
                    Cmd.Parameters.Add("@FRangeID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FRangeID"]);
                    Cmd.Parameters.Add("@FJudgeID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FJudgeID"]);
                    // FMin, FMax and FValue are bound as Decimal, while the IDs above and below
                    // are bound as Int64.
                    Cmd.Parameters.Add("@FMin", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FMin"]);
                    Cmd.Parameters.Add("@FMax", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FMax"]);
                    Cmd.Parameters.Add("@FTypeID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FTypeID"]);
                    Cmd.Parameters.Add("@FValue", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FValue"]);
                    Cmd.Parameters.Add("@FNumber", DbType.String).Value = CommonFun.ConvertToString(dr["FNumber"]);
                    Cmd.Parameters.Add("@FName", DbType.String).Value = CommonFun.ConvertToString(dr["FName"]);
                    // Dates and times are four separate DateTime columns, each converted from its
                    // own source column.
                    Cmd.Parameters.Add("@FStartDate", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FStartDate"]);
                    Cmd.Parameters.Add("@FEndDate", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FEndDate"]);
                    Cmd.Parameters.Add("@FStartTime", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FStartTime"]);
                    Cmd.Parameters.Add("@FEndTime", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FEndTime"]);

                    // Seven weekday columns follow, each converted with ConvertToInt and bound as
                    // Int32.
                    Cmd.Parameters.Add("@FMonday", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FMonday"]);
                    Cmd.Parameters.Add("@FTuesday", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FTuesday"]);
                    Cmd.Parameters.Add("@FWednesday", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FWednesday"]);
                    Cmd.Parameters.Add("@FThursday", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FThursday"]);
                    Cmd.Parameters.Add("@FFriday", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FFriday"]);
                    Cmd.Parameters.Add("@FSaturday", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FSaturday"]);
                    Cmd.Parameters.Add("@FSunday", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FSunday"]);

                    Cmd.Parameters.Add("@FState", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FState"]);
                    Cmd.Parameters.Add("@FBuyerID", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FBuyerID"]); //付款人
                    Cmd.Parameters.Add("@FRangeExt", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FRangeExt"]); //促销范围的扩展
                    Cmd.Parameters.Add("@FObjectID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FObjectID"]); //优惠对象
                    Cmd.Parameters.Add("@FCouponID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FCouponID"]); //赠送促销劵类型
                    Cmd.Parameters.Add("@FSendCouponQty", DbType.Int32).Value = CommonFun.ConvertToInt64(dr["FSendCouponQty"]); //赠送促销数量
                    // FDateDays is stored as a string, not parsed.
                    Cmd.Parameters.Add("@FDateDays", DbType.String).Value = CommonFun.ConvertToString(dr["FDateDays"]); //日期范围
                    Cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    Cmd.CommandTimeout = 0;
                    iRes = Cmd.ExecuteNonQuery();
                    if (iRes <= 0)
                        bOK = false;
                }
                // Committed before the optional report, so intermediate pages keep their rows even
                // though they never call SetDataExchange.
                sqlTran.Commit();
                bRes = bOK;

                DataTable dtDetail = ds.Tables[1];
                // Gated by isSaveLog like the price adjustment save, so intermediate pages leave
                // the report to the last page.
                if (bOK && dtDetail.Rows.Count > 0 && isSaveLog)
                {
                    // The maximum is taken over FItemID across the whole promotion table.
                    strSQL = "Select Max(FItemID) as FLastID from t_SalesPromotion";
                    DataTable dtid = DataHelperLocal.GetDataTable(strSQL);
                    if (dtid.Rows.Count > 0)
                        bRes = SysDataService.SetDataExchange(dtDetail, dtid, hDataType);
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null)
                    SetLog(DateTime.Now.ToString() + "下载促销异常:" + ex.Message);
                // Logs first, then rolls back, then returns false through bRes.
                if (sqlTran.Connection != null) sqlTran.Rollback();
            }
            finally
            {
                SqlConn.Close();
                SqlConn = null;
            }
            return bRes;
        }
        #endregion

        #region 品牌
        //保存品牌
        private bool SetPosBase_GoodsBrand(DataSet ds, int hDataType)
        {
            // Uses the employee result rule: true only when SetDataExchange says true, or when
            // there are no rows at all.
            bool bRes = false;
            DataTable dtMaster = ds.Tables[0];
            if (dtMaster.Rows.Count == 0)
                return true;
            SQLiteConnection SqlConn = new SQLiteConnection(SysVar.sLocalCon);
            SqlConn.Open();
            SQLiteTransaction sqlTran = SqlConn.BeginTransaction();
            try
            {
                string strSQL = @"Insert Or Replace into ProductBrand(FBrandID, FNumber, FName,FCorpID,FDeleted)
	                        values(@FBrandID, @FNumber, @FName,@FCorpID,@FDeleted)";
                int iRes = 0;
                bool bOK = true;
                foreach (DataRow dr in dtMaster.Rows)
                {
                    SQLiteCommand Cmd = new SQLiteCommand();
                    Cmd.Connection = SqlConn;
                    Cmd.Transaction = sqlTran;
                    Cmd.CommandText = strSQL;

                    // The row's FItemID is stored as the local FBrandID, which is the column the
                    // later Max lookup reads.
                    Cmd.Parameters.Add("@FBrandID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FItemID"]);
                    Cmd.Parameters.Add("@FNumber", DbType.String).Value = CommonFun.ConvertToString(dr["FNumber"]);
                    Cmd.Parameters.Add("@FName", DbType.String).Value = CommonFun.ConvertToString(dr["FName"]);
                    Cmd.Parameters.Add("@FDeleted", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FDeleted"]);
                    Cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    Cmd.CommandTimeout = 0;
                    iRes = Cmd.ExecuteNonQuery();
                    if (iRes <= 0)
                        bOK = false;
                }
                // Commits regardless of bOK. bOK only decides whether the exchange call below
                // runs.
                sqlTran.Commit();

                DataTable dtDetail = ds.Tables[1];
                if (bOK && dtDetail.Rows.Count > 0)
                {
                    // FLastID is the largest FBrandID across the whole ProductBrand table.
                    strSQL = "Select Max(FBrandID) as FLastID from ProductBrand";
                    DataTable dtid = DataHelperLocal.GetDataTable(strSQL);
                    if (dtid.Rows.Count > 0)
                        bRes = SysDataService.SetDataExchange(dtDetail, dtid, hDataType);
                }
            }
            catch (Exception ex)
            {
                // Only logs and rolls back, so the caller receives false.
                if (SetLog != null)
                    SetLog(DateTime.Now.ToString() + "下载品牌异常:" + ex.Message);

                if (sqlTran.Connection != null) sqlTran.Rollback();
            }
            finally
            {
                SqlConn.Close();
                SqlConn = null;
            }
            return bRes;
        }
        #endregion

        #region 积分调价
        /// <summary>
        /// Pages point adjustment downloads the same way SetPosPage_AdjPrice pages price
        /// adjustments, passing each page to SetPosBase_AdjPoint.
        /// </summary>
        private void SetPosPage_AdjPoint(DataSet ds1, int iType)
        {
            try
            {
                DataTable dt = ds1.Tables[0];
                DataTable dtPage = ds1.Tables[1];
                if (dt.Rows.Count == 0)
                    return;
                //记录总页数
                int iPageCount = CommonFun.ConvertToInt(dtPage.Rows[0]["FPageCount"]);
                bool bPages = true;
                // With FPageCount 1 the loop is skipped. With 4, ds1 and pages 1 and 2 save
                // without reporting, then page 3 saves with bPages.
                if (iPageCount <= 1)
                {
                    SetPosBase_AdjPoint(ds1, iType, true);
                }
                else
                {
                    //保存第一页数据
                    bPages = SetPosBase_AdjPoint(ds1, iType, false);
                }
                //获取第2/4页
                for (int i = 1; i < iPageCount; i++)
                {
                    // A failed fetch jumps to the catch and leaves the remaining pages unsaved.
                    DataSet dsPage = SysWcfService.GetPosBaseInfoDs(iType, i);
                    if (iPageCount == i + 1)
                    {
                        //最后一页，固定数据
                        SetPosBase_AdjPoint(dsPage, iType, bPages);//基础数据，全部更新
                    }
                    else
                    {
                        // The save comes before && so it is never skipped by an earlier failure.
                        bPages = SetPosBase_AdjPoint(dsPage, iType, false) && bPages;
                    }
                }

            }
            catch (Exception ex)
            {
                // Logs through SetLog. Pages already committed stay in y_AdjPointDetail.
                if (SetLog != null)
                    SetLog(DateTime.Now.ToString() + "下载积分调整异常:" + ex.Message);
            }
        }
        //保存积分调价
        private bool SetPosBase_AdjPoint(DataSet ds, int hDataType, bool isSaveLog)
        {
            // Matches SetPosBase_AdjPrice except for one extra column, FRangeID. bRes takes bOK
            // after the commit so the paging caller can track pages.
            bool bRes = false;
            DataTable dtMaster = ds.Tables[0];
            if (dtMaster.Rows.Count == 0)
                return true;
            SQLiteConnection SqlConn = new SQLiteConnection(SysVar.sLocalCon);
            SqlConn.Open();
            SQLiteTransaction sqlTran = SqlConn.BeginTransaction();
            try
            {
                // Same column order as the price adjustment upsert, with FRangeID appended at the
                // end of both lists.
                string strSQL = @"Insert Or Replace into y_AdjPointDetail(MEntryID, FStockID, MInterID, FGoodID, FPrice, FStarTime, FEndTime, FState, FDataType, FCorpID,FRangeID) values(@MEntryID, @FStockID, @MInterID, @FGoodID, @FPrice, @FStarTime, @FEndTime, @FState, @FDataType, @FCorpID,@FRangeID)";
                int iRes = 0;
                bool bOK = true;
                foreach (DataRow dr in dtMaster.Rows)
                {
                    SQLiteCommand Cmd = new SQLiteCommand();
                    Cmd.Connection = SqlConn;
                    Cmd.Transaction = sqlTran;
                    Cmd.CommandText = strSQL;

                    // MEntryID, MInterID and FGoodID come from the row, while FStockID and FCorpID
                    // come from SysVar.
                    Cmd.Parameters.Add("@MEntryID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["MEntryID"]);
                    Cmd.Parameters.Add("@FStockID", DbType.Int64).Value = SysVar.iStockID;
                    Cmd.Parameters.Add("@MInterID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["MInterID"]);
                    Cmd.Parameters.Add("@FGoodID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FGoodID"]);
                    Cmd.Parameters.Add("@FPrice", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPrice"]);
                    Cmd.Parameters.Add("@FStarTime", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FStarTime"]);
                    Cmd.Parameters.Add("@FEndTime", DbType.DateTime).Value = CommonFun.ConvertToDateTime(dr["FEndTime"]);
                    Cmd.Parameters.Add("@FState", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FState"]);
                    Cmd.Parameters.Add("@FDataType", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FDataType"]);
                    // FRangeID is converted with ConvertToInt and bound as Int32.
                    Cmd.Parameters.Add("@FRangeID", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FRangeID"]);
                    Cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    Cmd.CommandTimeout = 0;
                    iRes = Cmd.ExecuteNonQuery();
                    if (iRes <= 0)
                        bOK = false;
                }
                sqlTran.Commit();
                bRes = bOK;
                DataTable dtDetail = ds.Tables[1];
                // Only the last page of a multi-page download, and only if all earlier pages
                // saved, gets isSaveLog true.
                if (bOK && dtDetail.Rows.Count > 0 && isSaveLog)
                {
                    // The largest MEntryID in the whole local table becomes FLastID.
                    strSQL = "Select Max(MEntryID) as FLastID from y_AdjPointDetail";
                    DataTable dtid = DataHelperLocal.GetDataTable(strSQL);
                    if (dtid.Rows.Count > 0)
                        bRes = SysDataService.SetDataExchange(dtDetail, dtid, hDataType);
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null)
                    SetLog(DateTime.Now.ToString() + "下载积分调整异常:" + ex.Message);
                // Logged before the rollback, so the message survives a Rollback that throws.
                if (sqlTran.Connection != null) sqlTran.Rollback();
            }
            finally
            {
                // Releases the connection on both paths. The method then returns bRes.
                SqlConn.Close();
                SqlConn = null;
            }
            return bRes;
        }
        #endregion
    }
}
