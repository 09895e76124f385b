/*
 * Loads runtime settings from local SQLite tables into SysVar. GetSysPara(frmMain) reads
 * t_SystemPara and the newest handlers row, builds the encrypted app ID and reads update settings
 * from set.ini. It then calls GetSysUrl and GetHostPara; GetHostPara needs the user and corp IDs
 * set just before it to build sSystemSign. AutoExecSQL fetches SQL scripts newer than a given ID
 * from the remote service and runs them locally, and SetParaPosVersion writes FPosVerUpgrade back
 * to t_SystemPara.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Security.Cryptography;

using PluSoft.Utils;
using System.Data.SQLite;

namespace NorlaDor
{
    class SysClass
    {
        //获取系统URL
        public static void GetSysUrl()
        {
            string sql = "select * FROM t_SystemUrl";
            DataTable dt = DataHelperLocal.GetDataTable(sql);
            // A type 2 row supplies the base URL of the POS web service, and a type 8 row the
            // member service URL, used as stored. Only the first matching row of each type counts.
            sql = "FDataType = 2";
            DataRow[] dr = dt.Select(sql);
            if (dr.Length != 0)
            {
                DataRow dr1 = dr[0];
                string new_url = CommonFun.ConvertToString(dr1["FUrl"]);

                // FUrl must be non-empty, because its last character is read. A missing slash is
                // added, so base and base/ produce the same service URL.
                string lastchar = new_url.Substring(new_url.Length - 1, 1);
                if (lastchar != "/") new_url = new_url + "/";

                SysVar.YunWebServiceUrl = new_url + "Interfaces/POSWebServiceEx.asmx?wsdl";
            }

            sql = "FDataType = 8";
            dr = dt.Select(sql);
            if (dr.Length != 0)
            {
                DataRow dr1 = dr[0];
                string new_url = CommonFun.ConvertToString(dr1["FUrl"]);

                SysVar.MemberServiceUrl = new_url;
            }
        }

        //餐饮前台:获取登录用户和系统设置
        public static void GetSysPara()
        {
            CoreShop.Library.AppConstVars.systemsetup = new CoreShop.Services.corecmssystemsetupServices().SelectDataFirst();
            CoreShop.Library.AppConstVars.sysUser = new CoreShop.Services.sysuserServices().GetLoginUser();
        }

        //获取系统参数
        public static void GetSysPara(frmMain frm)
        {
            #region t_SystemPara
            string sql = "SELECT * FROM t_SystemPara";
            // iStockID is cleared here and set again from Parameter in GetHostPara.
            SysVar.iStockID = 0;
            DataTable dt = DataHelperLocal.GetDataTable(sql);
            // t_SystemPara must have a row; Rows[0] throws otherwise. The four interval settings
            // are multiplied by 60, so a stored 5 becomes 300.
            DataRow dr = dt.Rows[0];
            SysVar.FDownBaseTime = CommonFun.ConvertToInt(dr["FDownBaseTime"]) * 60;
            SysVar.FUpPosDataTime = CommonFun.ConvertToInt(dr["FUpPosDataTime"]) * 60;
            SysVar.FUpDepositTime = CommonFun.ConvertToInt(dr["FUpDepositTime"]) * 60;
            SysVar.FDownFileTime = CommonFun.ConvertToInt(dr["FDownFileTime"]) * 60;
            SysVar.FCheckDate = CommonFun.ConvertToString(dr["FCheckDate"]);
            SysVar.mMallShopType = CommonFun.ConvertToInt(dr["FMallShopType"]);
            SysVar.FSynGoodsImgFlag = CommonFun.ConvertToInt(dr["FSynGoodsImgFlag"]);
            SysVar.mFAI_Type = CommonFun.ConvertToInt(dr["FAI_Type"]);
            #endregion
            #region handlers
            // The row with the highest haID is taken as the current user. With no row, the method
            // logs and returns before URLs and the signature are loaded.
            sql = "select * from handlers order by haID desc limit 0,1";
            dt = DataHelperLocal.GetDataTable(sql);
            if (dt.Rows.Count == 0)
            {
                CommonFun.WriteTxtLog("未获取到用户信息");
                return;
            }
            dr = dt.Rows[0];
            SysVar.iUserID = CommonFun.ConvertToInt64(dr["haid"]);
            SysVar.iCorpID = CommonFun.ConvertToInt(dr["FCorpID"]);
            string sInfo = dr["haID"].ToString() + "," + dr["FCorpID"].ToString() + "," + dr["password"].ToString();

            // The app ID is the encrypted text haID,FCorpID,password, which is sent to services as
            // FSystemAppID.
            SysVar.sSystemAppID = KSSecurity.Security.Encrypt(sInfo);
            IniFiles iniFiles = new IniFiles(SysVar.mCurrentPath + @"\set.ini");
            SysVar.updateUrl = CommonFun.ReadIniData("FilesUpdate", "https", iniFiles.path);
            SysVar.softName = CommonFun.ReadIniData("FilesUpdate", "name", iniFiles.path);
            // Empty update settings are filled into set.ini only. SysVar.updateUrl and softName
            // stay empty until these values are read again.
            if (string.IsNullOrEmpty(SysVar.updateUrl))
            {
                iniFiles.IniWritevalue("FilesUpdate", "https", "http://203.0.113.10:3001");
            }
            if (string.IsNullOrEmpty(SysVar.softName))
            {
                iniFiles.IniWritevalue("FilesUpdate", "name", "VelleRa20");
            }
            // GetHostPara must run after iUserID and iCorpID are set above, because it puts both
            // into the signature.
            GetSysUrl();
            GetHostPara();
            #endregion
        }

        /// <summary>
        /// Parameter must have a row. Besides setting host, stock and balance values, this builds a
        /// JSON object of host, user, corp and stock IDs plus a timestamp, encrypts it, then
        /// URL-encodes the result into sSystemSign.
        /// </summary>
        private static void GetHostPara()
        {
            #region Parameter
            string sql = "SELECT * FROM Parameter";
            DataTable dt = DataHelperLocal.GetDataTable(sql);
            DataRow dr = dt.Rows[0];
            SysVar.sMemberPoolType = CommonFun.ConvertToInt(dr["mFMemberNetType"]);
            SysVar.mFHostID = CommonFun.ConvertToInt(dr["mFHostID"]);
            SysVar.iStockID = CommonFun.ConvertToInt(dr["DefaultStBm"]);
            SysVar.iBalanceInfo = CommonFun.ConvertToString(dr["BalanceInfo"]);
            SysVar.iBalanceMode = CommonFun.ConvertToInt(dr["BalanceMode"]);
            SysVar.mFSysStyle = CommonFun.ConvertToInt(dr["mFSysStyle"]);
            int FIsMain = CommonFun.ConvertToInt(dr["mFIsMain"]);
            string FHostNumber = CommonFun.ConvertToString(dr["mFHostNumber"]);
            #endregion

            //生成签名
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht["FHostID"] = SysVar.mFHostID;
            ht["FIsMain"] = FIsMain;
            ht["FHostNumber"] = FHostNumber;
            ht["FUserID"] = SysVar.iUserID;
            ht["FCorpID"] = SysVar.iCorpID;
            ht["FStockID"] = SysVar.iStockID;
            ht["FTimeStamp"] = CommonFun.GetTimeStamp();
            string sSignJson = PluSoft.Utils.JSON.Encode(ht);
            // The timestamp is taken once, so the signature stays fixed until GetHostPara runs
            // again.
            SysVar.sSystemSign = System.Web.HttpUtility.UrlEncode(KSSecurity.Security.Encrypt(sSignJson));
        }

        public static void AutoExecSQL(long FLastID)
        {
            string sql = "";
            try
            {
                // Selects scripts meant for every corp (FCorpID 0), for this corp with no user
                // (FUserID 0), or for this user, with IDs above FLastID, oldest first. The query
                // runs on the remote service, not locally.
                sql = "select * from t_RemoteDispose where ((FCorpID = 0) or (FCorpID =" + SysVar.iCorpID.ToString() 
                    + " and FUserID = 0) or (FUserID = " + SysVar.iUserID.ToString() 
                    + ")) and FItemID > " + FLastID.ToString() + " order by FItemID";

                DataTable sqldt = SysWcfService.GetPosDataTableBySql(sql);
                if (sqldt == null) return;

                sql = "";
                foreach (DataRow dr in sqldt.Rows)
                {
                    // Each script is its four text parts joined by line breaks and run locally as
                    // one batch.
                    sql = CommonFun.ConvertToString(dr["FSqlStr1"]) + "\r\n" +
                        CommonFun.ConvertToString(dr["FSqlStr2"]) + "\r\n" +
                        CommonFun.ConvertToString(dr["FSqlStr3"]) + "\r\n" +
                        CommonFun.ConvertToString(dr["FSqlStr4"]) + "\r\n";

                    FLastID = CommonFun.ConvertToInt64(dr["FItemID"]);

                    try
                    {
                        // Only an empty return is treated as success and recorded. A non-empty
                        // return skips the record but the loop continues, so a later success moves
                        // FLastID past that script.
                        string mRet = DataHelperLocal.ExecuteSQL(sql);

                        if (mRet == "")
                        {
                            //记录更新
                            sql = string.Format("Update t_DataExchange set FLastID = {0} where FItemID = 24 and FLastID < {0}", FLastID);
                            DataHelperLocal.ExecuteSQL(sql);
                        }
                    }
                    catch (Exception ex1)
                    {
                        // An exception stops all remaining scripts, and the cursor stays at the
                        // last recorded success.
                        return;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 下载设置参数FPosVerUpgrade
        /// </summary>
        public static void SetParaPosVersion()
        {
            SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
            conn.Open();
            SQLiteTransaction trans = conn.BeginTransaction();
            try
            {
                // The statement has no WHERE clause, so every t_SystemPara row gets the value.
                string sql = @"update t_SystemPara set FPosVerUpgrade=@FPosVerUpgrade";
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                cmd.CommandText = sql;
                cmd.Parameters.Add("@FPosVerUpgrade", System.Data.DbType.Int64).Value = SysVar.FPosVerUpgrade;
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQuery();
                trans.Commit();
            }
            catch(Exception ex)
            {
                CommonFun.WriteTxtLog("下载交换设置参数异常:" + ex.Message);
                // Errors are logged and rolled back, and nothing is returned to the caller.
                trans.Rollback();
            }
            finally
            {
                conn.Close();
                conn = null;
            }
        }
    
    
    }
}
