/*
 * Writes sync results into local SQLite tables. SetDataExchange stores the cursor (FLastID,
 * FLastTime) and download time for one t_DataExchange item. A_UpPosClass uploads shift records not
 * yet sent and stores the server's IDs against them. Both use one transaction per call and report
 * success as a bool.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Security.Cryptography;
using System.Data.SQLite;
using PluSoft.Utils;


using NorlaDor.YunWebService;

namespace NorlaDor
{
    class SysDataService
    {
        /// <summary>
        /// Updates the row whose FItemID equals hDataType. FLastID comes from dtLastID's first row,
        /// or is 0 when dtLastID is null or empty. dtLastTime must have a row, since a missing one
        /// throws and rolls back. Returns true only when a row matched; a zero-row update still
        /// commits but returns false.
        /// </summary>
        public static bool SetDataExchange(DataTable dtLastTime, DataTable dtLastID, int hDataType)
        {
            bool bRet = false;

            SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
            conn.Open();
            SQLiteTransaction trans = conn.BeginTransaction();
            try
            {
                string sql = "Update t_DataExchange Set FLastID = @FLastID,FLastTime = @FLastTime,FDownTime = @FDownTime Where FItemID = @FItemID";
                int cmd_count = 0;
                bool bUpdated = true;
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                cmd.CommandText = sql;
                long FLastID = 0;
                if (dtLastID != null && dtLastID.Rows.Count > 0) FLastID = CommonFun.ConvertToInt64(dtLastID.Rows[0]["FLastID"]);

                cmd.Parameters.Add("@FItemID", System.Data.DbType.Int64).Value = hDataType;
                cmd.Parameters.Add("@FLastID", System.Data.DbType.Int64).Value = FLastID;
                cmd.Parameters.Add("@FLastTime", System.Data.DbType.Int64).Value = CommonFun.ConvertToInt64(dtLastTime.Rows[0]["FLastTime"]);
                cmd.Parameters.Add("@FDownTime", System.Data.DbType.DateTime).Value = DateTime.Now;
                cmd.CommandTimeout = 0;
                cmd_count = cmd.ExecuteNonQuery();
                if (cmd_count <= 0) bUpdated = false;
                trans.Commit();
                if (bUpdated) bRet = true;
            }
            catch
            {
                trans.Rollback();
            }
            finally
            {
                conn.Close();
                conn = null;
            }

            return bRet;
        }

        /// <summary>
        /// 上传班次数据
        /// </summary>
        /// <returns></returns>
        public static bool A_UpPosClass()
        {
            try
            {
                //获取班次的交换数据
                string sql = @"SELECT KInterID, ClassBillNo AS FBillNo, CLczyID AS FUserID, FStockID, BeginTime AS FBeginTime, 
                    ClassDate AS FClassDate, FBoxBeginAmount AS FBoxBeginAmt,FCorpID FROM Pr_PosClass where (K_UpBz = 0)";

                DataSet dsData;
                // Selects shifts with K_UpBz 0, renaming columns to the field names the service
                // receives. An empty result counts as success without a call.
                dsData = DataHelperLocal.GetDataSet(sql);
                if (dsData.Tables[0].Rows.Count == 0) return true;

                //调用云Webservice接口保存数据
                NorlaDor.YunWebService.POSWebServiceEx webServiceEX = new NorlaDor.YunWebService.POSWebServiceEx();
                webServiceEX.Url = SysVar.YunWebServiceUrl;
                // The reply is a zipped table pairing each server ID (KInterID) with the local one
                // (FSubs_InterID). A null reply throws at Tables[0], and the outer catch logs it
                // as a failure.
                byte[] buf = webServiceEX.SetPOSClassData(UnZipClass.ConvertDataSetToZipBuffer(dsData),
                    SysVar.sSystemSign);
                

                DataSet ds = UnZipClass.ConvertZipBufferToDataSet(buf);
                
                DataTable dt = ds.Tables[0];

                //处理返回结果
                SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
                conn.Open();
                SQLiteTransaction trans = conn.BeginTransaction();

                try
                {
                    // Marks each acknowledged shift as sent and stores its server ID, so the
                    // selection above skips it next time.
                    string sql1 = @"Update Pr_PosClass Set K_UpBz = 1,FHeaQ_InterID = @FHeaQ_InterID where KInterID = @KInterID";
                    sql = "";
                    int cmd_count = 0;
                    bool bret = true;
                    Hashtable ht = new Hashtable();

                    foreach (DataRow dr1 in dt.Rows)
                    {
                        ht.Clear();
                        ht["FHeaQ_InterID"] = CommonFun.ConvertToInt(dr1["KInterID"]);
                        // The names swap here: the reply's KInterID is the server ID and goes into
                        // FHeaQ_InterID, while FSubs_InterID is the local KInterID used in the
                        // WHERE clause.
                        ht["KInterID"] = CommonFun.ConvertToInt(dr1["FSubs_InterID"]);
                        sql = DataHelperLocal.GetSelectParaSQL(sql1, ht);

                        SQLiteCommand cmd0 = new SQLiteCommand();
                        cmd0.Connection = conn;
                        cmd0.Transaction = trans;
                        cmd0.CommandText = sql;
                        cmd0.CommandTimeout = 0;
                        cmd_count = cmd0.ExecuteNonQuery();

                        // A reply row that matches no local shift makes the result false, but all
                        // updates still commit.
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
            catch (Exception el)
            {
                CommonFun.WriteTxtLog("\r\n 上传班次异常:" + el.Message);
                return false;
            }
        }

    }
}
