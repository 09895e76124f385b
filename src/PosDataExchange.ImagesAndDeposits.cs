/*
 * Moves data between the local SQLite store and remote services. A_SynGoodsImgDown pulls paged
 * product images, writes them under LocaleImg and records file names and timestamps in ProductK.
 * The two deposit methods upload member deposit orders; the second also writes server-assigned
 * order IDs back. A_SynData_MemberAmt downloads timed-card stock and member balances and passes
 * them to SetPosBase_TimeTotal and SetPosBase_MemberAmt. Sync progress lives in t_DataExchange
 * rows (FLastID, FLastTime), which are read before a download and, for images, rewritten after it.
 * Where these methods write to SQLite themselves, they use one transaction per call and report
 * through SetLog, guarded by a null check.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;
using NorlaDor.sysgoods;

namespace NorlaDor
{
    partial class PosDataExchange
    {
        /// <summary>
        /// 下载POS基础资料的委托定义
        /// </summary>
        public delegate void setLog(string msg);
        /// <summary>
        /// Callback signatures for progress reporting; the methods here report only through SetLog.
        /// </summary>
        public delegate void setProgress(int value);
        public delegate void setProgressMax(int MaxValue);
        public delegate void clearProgress();

        ///<summary>
        ///下载商品基础资料图片
        ///</summary>
        public void A_SynGoodsImgDown()
        {
            try
            {
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载AI拍照商品图开始\r\n");

                // The GoodLocaImg row is the image sync cursor: FLastID and FLastTime are sent
                // with every page request, and FLastTime is rewritten at the end. With no such
                // row, nothing is downloaded.
                DataTable dt_exchange = CommonFun.GetDataExchange("GoodLocaImg");
                if (dt_exchange.Rows.Count == 0)
                {
                    if (SetLog != null) SetLog(DateTime.Now.ToString() + "t_DataExchange-GoodLocaImg不存在\r\n");
                    return;
                }
                DataRow dr = dt_exchange.Rows[0];

                // Images are saved in LocaleImg under the startup folder, and the same string is
                // the root for the containment check below.
                string  imgFolder = Application.StartupPath + @"\LocaleImg";

                POSWebService yun_service = new POSWebService();

                //获取商品基本资料
                int beginid = CommonFun.ConvertToInt(dr["FLastID"]);
                // The last argument is the page index. Page 0 also carries the page count, in its
                // second table.
                byte[] buf = yun_service.GetGoodImgList(SysVar.iCorpID, beginid, CommonFun.ConvertToInt(dr["FLastTime"]), 0);

                DataSet ds = UnZipClass.ConvertZipBufferToDataSet(buf);
                // A null result ends the method without any log entry.
                if (ds == null) return;

                DataTable dt_prods = ds.Tables[0];
                DataTable dt_page = ds.Tables[1];

                // Both tables must have rows: the products to save, and the single row holding
                // FPageCount.
                if (dt_prods.Rows.Count == 0 || dt_page.Rows.Count == 0) return;
                int pagecount = CommonFun.ConvertToInt(dt_page.Rows[0]["FPageCount"]);
                
                // Page 0 is already in dt_prods, so the loop fetches pages 1 to FPageCount-1. For
                // example, FPageCount 3 requests pages 1 and 2, and a count of 1 or less makes no
                // further request. A page that yields null is skipped, not retried.
                for (int i = 1; i < pagecount; i++)
                {
                    buf = yun_service.GetGoodImgList(SysVar.iCorpID, beginid, CommonFun.ConvertToInt(dr["FLastTime"]), i);

                    DataSet dsPage = UnZipClass.ConvertZipBufferToDataSet(buf);
                    if (dsPage != null)
                    {
                        // Merge adds this page's rows to dt_prods, so one loop below handles every
                        // page.
                        dt_prods.Merge(dsPage.Tables[0]);
                    }
                }

                //保存商品图片
                Int64 maxTimeStamp = 0;
                SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
                conn.Open();
                // All ProductK updates and the final cursor update share this transaction, so they
                // commit or roll back together. Image files already written to disk are not
                // removed on rollback.
                SQLiteTransaction trans = conn.BeginTransaction();

                try
                {
                    // GetSelectParaSQL fills the @ names from ht, and string.Format then fills {0}
                    // with the file name.
                    string sql1 = @"Update ProductK Set FTimeStamp = @FTimeStamp,FGoodsImg = '{0}' where FItemID = @FItemID";
                    string sql = "";
                    Hashtable ht = new Hashtable();

                    foreach(DataRow dr1 in dt_prods.Rows)
                    {
                        string imgpath= imgFolder + @"\" + CommonFun.ConvertToString(dr1["FGoodsImg"]);
                        // The full path must resolve inside LocaleImg. A name such as ..\x.jpg
                        // resolves above it, so the row is logged and skipped, leaving its
                        // ProductK row untouched.
                        if (!IsPathInsideFolder(imgFolder, imgpath))
                        {
                            if (SetLog != null) SetLog(DateTime.Now.ToString() + "文件<" + imgpath + ">保存失败。");
                            continue;
                        }
                        // The cast needs FImageData to hold bytes. A DBNull throws, and the inner
                        // catch then rolls back the whole batch. A false result skips the row the
                        // same way as a rejected path.
                        if (!CommonFun.BinaryToImage((byte[])dr1["FImageData"], imgpath))
                        {
                            if (SetLog != null) SetLog(DateTime.Now.ToString() + "文件<" + imgpath + ">保存失败。");
                            continue;
                        }

                        //修改商品基础资料表
                        ht.Clear();
                        ht["FTimeStamp"] = CommonFun.ConvertToInt64(dr1["FTimeStamp"]);
                        ht["FItemID"] = CommonFun.ConvertToInt64(dr1["FItemID"]);
                        sql = DataHelperLocal.GetSelectParaSQL(sql1, ht);
                        // Single quotes in the name are doubled so it stays one SQL literal:
                        // a'b.jpg becomes 'a''b.jpg'.
                        sql = string.Format(sql, CommonFun.ConvertToString(dr1["FGoodsImg"]).Replace("'", "''"));

                        SQLiteCommand cmd0 = new SQLiteCommand();
                        cmd0.Connection = conn;
                        cmd0.Transaction = trans;
                        cmd0.CommandText = sql;
                        cmd0.CommandTimeout = 0;
                        cmd0.ExecuteNonQuery();

                        // Only rows whose image was written count toward maxTimeStamp, which
                        // starts at 0. With timestamps 100, 250 and 180 it ends at 250; if every
                        // row was skipped it stays 0, and FLastTime is written as 0.
                        if (CommonFun.ConvertToInt64(dr1["FTimeStamp"]) > maxTimeStamp) maxTimeStamp = CommonFun.ConvertToInt64(dr1["FTimeStamp"]);
                    }

                    //修改系统参数表里记录的更新时间戳
                    sql = @"UPDATE t_DataExchange SET FLastTime = {0} where FTableName = 'GoodLocaImg'";
                    // The next call sends this largest saved timestamp as its FLastTime.
                    sql = string.Format(sql, maxTimeStamp);

                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = trans;
                    cmd.CommandText = sql;
                    cmd.CommandTimeout = 0;
                    cmd.ExecuteNonQuery();

                    trans.Commit();

                    if (SetLog != null) SetLog(DateTime.Now.ToString() + string.Format("->下载AI拍照商品图线束:共<{0}>条记录", dt_prods.Rows.Count));
                }
                catch
                {
                    // Any failure inside the batch rolls back every update and is not logged.
                    trans.Rollback();
                }
                finally
                {
                    conn.Close();
                    conn = null;
                }
            }
            catch(Exception ex)
            {
                // Failures before the transaction are logged here, such as a failed service call
                // or a reply with fewer than two tables.
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "\r\n下载AI拍照商品图异常:" + ex.Message);
            }
        }

        ///<summary>
        ///上传会员充值订单数据
        ///</summary>
        private bool A_UpDepositeOrderData()
        {
            try
            {
                //上传会员充值订单
                string sql = @"select a.FEntryID, a.FPosOrderNo, a.FCorpID, a.FStockID, a.FUserID, a.FMemberID, a.FPayItemID, a.FTimeID, 
                        a.FGoodID, a.FAmount, a.FGiveAmt, a.FQty, a.FGiveQty, a.FRemark, a.FDataType, a.FEmplID, a.FClassID, b.FHeaQ_EntryID as FObjectID, 
                        a.FIsReturn, a.FBillOrderID, a.FStatus, a.FCreateTime, 0 as FCurrentStateID, a.KInterID, a.FUploadFlag, a.FStEntryID, 
                        ifnull(b.FDetailID,0) as FDetailID, a.FBillOrderID as FBillID,'{0}' as FSystemAppID,0 as FPayID from t_MemberDepositOrder a 
                        left outer join t_MemberTimeTotal b on a.FStEntryID = b.FEntryID 
                        where ((b.FDetailID > 0) and (a.FDataType = 3 or a.FDataType = -3) or (a.FDataType = 1 or a.FDataType = -1)) 
                        and a.FUploadFlag = 0 and (a.FStatus = 82 or a.FStatus = 92)";

                // AND binds tighter than OR. A row therefore qualifies when it is type 3 or -3
                // with a time-total entry whose FDetailID is above 0, or type 1 or -1 with or
                // without one. It must also have FUploadFlag 0 and FStatus 82 or 92. The left join
                // keeps unmatched ±1 rows, giving them FDetailID 0 and a null FObjectID. {0}
                // becomes the encrypted app ID as a constant column.
                sql = string.Format(sql, SysVar.sSystemAppID);

                DataSet dsData;
                dsData = DataHelperLocal.GetDataSet(sql);
                // Nothing pending counts as success, and no service call is made.
                if (dsData.Tables[0].Rows.Count == 0) return true;

                //调用云Webservice接口保存数据
                NorlaDor.YunWebService.POSWebServiceEx zp_service = new NorlaDor.YunWebService.POSWebServiceEx();
                zp_service.Url = SysVar.MemberServiceUrl;
                // All selected rows go up zipped in one call signed with sSystemSign, and only a
                // reply of 1 means success. FUploadFlag is not changed locally by this method.
                int mret = zp_service.SetBatchDepositeOrder(UnZipClass.ConvertDataSetToZipBuffer(dsData), SysVar.sSystemSign);
                if (mret == 1) return true;
                return false;
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "\r\n上传充值订单异常:" + ex.Message);
                return false;
            }
        }

        ///<summary>
        ///上传会员充值单脱机单
        ///</summary>
        private bool A_UpDepositeUploadOff()
        {
            try
            {
                //上传会员充值订单
                string sql = @"SELECT FPosOrderNo,FUpLoadFlag,FCorpID,FClassID,FStockID, 
                        FHeaQ_OrderID as FBillOrderID,'{0}' as FSystemAppID,FBillOrderID as FBillID,FDataType 
                        FROM t_MemberDepositOrder Where FHeaQ_OrderID = 0
                        and (FStatus = 82 or FStatus = 92)";

                // Orders still lacking a server order ID (FHeaQ_OrderID 0) with status 82 or 92
                // are sent. FHeaQ_OrderID travels under the name FBillOrderID, and the local
                // FBillOrderID travels as FBillID.
                sql = string.Format(sql, SysVar.sSystemAppID);

                DataSet dsData;
                dsData = DataHelperLocal.GetDataSet(sql);
                if (dsData.Tables[0].Rows.Count == 0) return true;

                //调用云Webservice接口保存数据
                NorlaDor.YunWebService.POSWebServiceEx zp_service = new NorlaDor.YunWebService.POSWebServiceEx();
                zp_service.Url = SysVar.MemberServiceUrl;
                // The reply is a zipped table giving, per POS order number, the upload flag and
                // the server order ID to store locally.
                byte[] buf = zp_service.GetDepositeOff(UnZipClass.ConvertDataSetToZipBuffer(dsData), SysVar.sSystemSign);
                
                DataSet ds = UnZipClass.ConvertZipBufferToDataSet(buf);
                if (ds == null) return false;
                DataTable dt = ds.Tables[0];
                // A null or empty reply counts as failure, whereas an empty local query counted as
                // success.
                if (dt.Rows.Count == 0) return false;

                //更新本地订单表
                SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
                conn.Open();
                SQLiteTransaction trans = conn.BeginTransaction();

                try
                {
                    // Rows are matched by FPosOrderNo. The reply's FBillOrderID is stored in
                    // FHeaQ_OrderID, which drops the order out of the selection above on the next
                    // call.
                    string sql1 = @"Update t_MemberDepositOrder Set FUpLoadFlag = @FUpLoadFlag,
                                    FHeaQ_OrderID=@FBillOrderID where FPosOrderNo = '@FPosOrderNo'";
                    sql = "";
                    int cmd_count = 0;
                    bool bret = true;
                    Hashtable ht = new Hashtable();

                    foreach (DataRow dr1 in dt.Rows)
                    {
                        ht.Clear();
                        ht["FUpLoadFlag"] = CommonFun.ConvertToInt(dr1["FUpLoadFlag"]);
                        ht["FBillOrderID"] = CommonFun.ConvertToInt(dr1["FBillOrderID"]);
                        ht["FPosOrderNo"] = CommonFun.ConvertToString(dr1["FPosOrderNo"]);
                        sql = DataHelperLocal.GetSelectParaSQL(sql1, ht);

                        SQLiteCommand cmd0 = new SQLiteCommand();
                        cmd0.Connection = conn;
                        cmd0.Transaction = trans;
                        cmd0.CommandText = sql;
                        cmd0.CommandTimeout = 0;
                        cmd_count = cmd0.ExecuteNonQuery();

                        // A reply row that matches no local order makes the result false, but the
                        // other updates are still committed.
                        if (cmd_count <= 0) bret = false;
                    }

                    trans.Commit();
                    return bret;
                }
                catch
                {
                    trans.Rollback();
                    return false;
                }
                finally
                {
                    conn.Close();
                    conn = null;
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "\r\n 上传充值订单A_UpDepositeDataOff异常:" + ex.Message);
                return false ;
            }
        
        }

        ///<summary>
        ///下载POS会员次卡库存表和会员金额数据
        ///</summary>
        private bool A_SynData_MemberAmt()
        {
            try
            {
                // Only member pool type 1 downloads here; any other type returns true with no
                // request.
                if (SysVar.sMemberPoolType != 1) return true;

                // Builds the request from the cursor rows with FItemID 26 (timed-card stock) and
                // 29 (balances), ordered 26 then 29. It adds page index 0, stock, app ID and corp
                // as constant columns, and exposes FItemID as FDatatype.
                string sql = string.Format(@"SELECT {3} as FPageIndex, FLastID,{0} as FStockID, '{1}' AS FSystemAppID,FLastTime, 
                    FItemID AS FDatatype, {2} as FCorpID FROM t_DataExchange where FItemID = 26 or FItemID = 29 Order by FItemID",
                    SysVar.iStockID, SysVar.sSystemAppID, SysVar.iCorpID, 0);

                DataSet dsRequest = DataHelperLocal.GetDataSet(sql);
                // In the reply, tables 0 and 1 hold timed-card stock and tables 2 and 3 hold
                // balances. A null reply counts as success.
                DataSet ds = SysWcfService.GetPosBaseInfoEx_MemberAmt(dsRequest);
                if (ds == null) return true;

                int iDataType = 26;       //TimeTotal
                DataSet newDs = new DataSet();
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载会员次卡库存开始\r\n");

                // With fewer than two tables the stock step is skipped, though its start message
                // has already been logged.
                if (ds.Tables.Count > 1)
                {
                    // Copy is required because a DataTable can belong to only one DataSet; adding
                    // ds.Tables[0] itself would throw.
                    newDs.Tables.Add(ds.Tables[0].Copy());
                    newDs.Tables.Add(ds.Tables[1].Copy());
                    SetPosBase_TimeTotal(newDs, iDataType);
                    if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载会员次卡库存完成:共" + ds.Tables[0].Rows.Count.ToString() + "条记录;\r\n");
                }

                //保存会员账户信息
                iDataType = 29;
                newDs = new DataSet();
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载会员余额开始\r\n");
                // Balances need four tables. With two or three, only the stock part is applied and
                // the method still returns true.
                if (ds.Tables.Count > 3)
                {
                    newDs.Tables.Add(ds.Tables[2].Copy());
                    newDs.Tables.Add(ds.Tables[3].Copy());
                    SetPosBase_MemberAmt(newDs, iDataType);
                    if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载会员余额完成:共" + ds.Tables[2].Rows.Count.ToString() + "条记录;\r\n");
                }
                return true;
            }
            catch(Exception ex)
            {
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "  下载会员余额和剩余次数出错：" + ex.Message + "\r\n");
                return false;
            }
        }

        /// <summary>
        /// The folder's full path is trimmed of trailing separators and given exactly one. For
        /// example, C:\app\LocaleImg becomes C:\app\LocaleImg\, so C:\app\LocaleImg2\a.png does not
        /// match. The ordinal case-insensitive compare accepts c:\APP\localeimg\a.png. GetFullPath
        /// resolves .. segments first, and any exception it throws, such as on invalid path
        /// characters, yields false.
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string path)
        {
            try
            {
                string root = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        protected grproLib.GridppReport Report = new grproLib.GridppReport();
        DataTable dt_report = new DataTable();

    }
}
