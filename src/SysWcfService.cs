/*
 * Wraps calls to the cloud POSWebServiceEx web service used by the POS client. Each call first
 * checks the SysVar.sWSStatus flag, and when it is off returns null or an empty string without
 * contacting the server. DataSets travel as compressed byte buffers produced and read by
 * UnZipClass. Every call sends SysVar.sSystemSign, and the service address comes from
 * SysVar.YunWebServiceUrl.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Data;
using System.Data.SQLite;

namespace NorlaDor
{
    /// <summary>
    /// webservice接口调用无需验证
    /// </summary>
    class SysWcfService
    {
        /// <summary>
        /// 判断是否有云后台,默认有
        /// </summary>
        /// <returns></returns>
        public static bool GetWSStatus()
        {
            // This does no network check: it always turns the flag on and reports that the cloud
            // service is available. GetWSStatus1 is the variant that actually probes the server.
            SysVar.sWSStatus = true;
            return true;
        }

        /// <summary>
        /// true:有云后台，false:无云后台
        /// </summary>
        /// <returns></returns>
        public static bool GetWSStatus1()
        {
            try
            {
                // Any response counts as reachable. An exception, whether an HTTP error status, a
                // timeout or an unreachable host, is logged and reported as false.
                WebRequest request = WebRequest.Create(SysVar.YunWebServiceUrl);
                WebResponse response = request.GetResponse();
                response.Close();
                return true;
            }
            catch(Exception ex)
            {
                CommonFun.WriteTxtLog("GetWSStatus1_Err:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 集团主数据
        /// </summary>
        /// <param name="hsql">门店号|销售日期yyyyMMdd|流水号(生成后本地获取Fvch方式会提高效率)|类型|表类型(消费汇总)|订单明细</param>
        /// <returns></returns>
        public static DataSet GetPosDataSetBySql(string hsql)
        {
            if (!SysVar.sWSStatus) return null;

            //在调用电商对接接口处进行加密
            string sSql = GetPosEncodeSQL(hsql);

            // The command is wrapped in a one-element JSON array with FTimeStamp fixed at "0". The
            // string is built by concatenation without escaping, and the whole JSON is then
            // encrypted again before sending.
            string sJson = "[{\"FTimeStamp\":\"0\",\"FSystemID\":\"" + SysVar.sSystemAppID + "\",\"FCommand\":\"" + sSql + "\"}]";
            sJson = KSSecurity.Security.Encrypt(sJson);

            NorlaDor.YunWebService.POSWebServiceEx webServiceEX = new NorlaDor.YunWebService.POSWebServiceEx();
            webServiceEX.Url = SysVar.YunWebServiceUrl;
            // Exceptions from the service call and from unzipping are not caught here, so they
            // reach the caller.
            byte[] Buffer = webServiceEX.GetPosDataSet(sJson, SysVar.sSystemSign);
            DataSet tempData = UnZipClass.ConvertZipBufferToDataSet(Buffer);
            webServiceEX.Dispose();

            return tempData;
        }

        /// <summary>
        /// SQL语句通过了2次加密
        /// </summary>
        /// <param name="hsql"></param>
        /// <returns></returns>
        public static string GetPosEncodeSQL(string hsql)
        {
            if (!SysVar.sWSStatus) return "";

            string sRandom = KSSecurity.Security.Encrypt(CommonFun.GetTimeStamp().ToString());
            // The last six characters of the encrypted timestamp are appended after the encrypted
            // SQL, and that result is encrypted once more. The encrypted timestamp must be at
            // least six characters long, or Substring throws.
            sRandom = sRandom.Substring(sRandom.Length - 6, 6);
            string sSql = KSSecurity.Security.Encrypt(hsql);
            sSql = sSql + sRandom;
            sSql = KSSecurity.Security.Encrypt(sSql);
            return sSql;
        }

        /// <summary>
        /// 获取会员卡金额信息
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static DataSet GetPosBaseInfoEx_MemberAmt(DataSet ds)
        {
            if (!SysVar.sWSStatus) return null;
            // Without rows in the first table there is nothing to query, so the service is not
            // called.
            if (ds.Tables[0].Rows.Count == 0) return null;

            NorlaDor.YunWebService.POSWebServiceEx webServiceEX = new NorlaDor.YunWebService.POSWebServiceEx();
            webServiceEX.Url = SysVar.YunWebServiceUrl;
            byte[] Buffer = webServiceEX.GetPosBaseInfoEx_MemberAmt(
                            UnZipClass.ConvertDataSetToZipBuffer(ds), SysVar.sSystemSign);
            DataSet tempData = UnZipClass.ConvertZipBufferToDataSet(Buffer);
            webServiceEX.Dispose();

            return tempData;
        }

        /// <summary>
        /// 主数据
        /// </summary>
        /// <param name="hDataType"></param>
        /// <param name="hPageIndex">页序</param>
        /// <returns></returns>
        public static DataSet GetPosBaseInfoDs(int hDataType, int hPageIndex)
        {
            if (!SysVar.sWSStatus) return null;
            // The request is built from the local t_DataExchange row for this data type. It
            // carries the last ID and time already received, plus the page index, stock ID and
            // system ID, so the server can return the next page.
            string sSql = string.Format
                (@"SELECT {3} as FPageIndex, FLastID,{0} as FStockID, '{1}' AS FSystemAppID, 
                        FLastTime, FItemID AS FDatatype FROM t_DataExchange WHERE (FItemID = {2})",
                    SysVar.iStockID, SysVar.sSystemAppID, hDataType, hPageIndex);    

            DataSet dsTemp = DataHelperLocal.GetDataSet(sSql);
            // Without a local exchange row for this data type, nothing is requested and null is
            // returned.
            if (dsTemp.Tables[0].Rows.Count == 0) return null;

            NorlaDor.YunWebService.POSWebServiceEx webServiceEX = new NorlaDor.YunWebService.POSWebServiceEx();
            webServiceEX.Url = SysVar.YunWebServiceUrl;
            byte[] Buffer = webServiceEX.GetPosBaseInfoEx(UnZipClass.ConvertDataSetToZipBuffer(dsTemp), SysVar.sSystemSign);
            DataSet tempData = UnZipClass.ConvertZipBufferToDataSet(Buffer);
            webServiceEX.Dispose();

            return tempData;
        }

        public static DataSet GetUpPosDataOff(DataSet ds)
        {
            if (!SysVar.sWSStatus) return null;
            try
            {
                NorlaDor.YunWebService.POSWebServiceEx webServiceEX = new NorlaDor.YunWebService.POSWebServiceEx();
                webServiceEX.Url = SysVar.YunWebServiceUrl;

                byte[] Buffer = webServiceEX.GetUpPosDataOff(UnZipClass.ConvertDataSetToZipBuffer(ds), SysVar.sSystemSign);
                DataSet tempData = UnZipClass.ConvertZipBufferToDataSet(Buffer);

                webServiceEX.Dispose();

                return tempData;
            }
            catch (Exception ex)
            {
                // Any failure is logged and returned as null, so callers cannot tell a failure
                // apart from the sWSStatus flag being off.
                CommonFun.WriteTxtLog(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 集团主数据
        /// </summary>
        /// <param name="msql"></param>
        /// <returns></returns>
        public static DataTable GetPosDataTableBySql(string msql)
        {
            DataSet dsTemp = SysWcfService.GetPosDataSetBySql(msql);
            if (dsTemp == null) return null;
            // The first table is returned, or null when the request was skipped or the service
            // returned no tables.
            if (dsTemp.Tables.Count == 0) return null;

            return dsTemp.Tables[0];
        }

        /// <summary>
        /// 提交存取退订配
        /// </summary>
        public static byte[] DepositeRefund(DataSet ds)
        {
            if (!SysVar.sWSStatus) return null;
            try
            {
                NorlaDor.YunWebService.POSWebServiceEx webServiceEX = new NorlaDor.YunWebService.POSWebServiceEx();
                webServiceEX.Url = SysVar.YunWebServiceUrl;

                // The raw response buffer is returned without being unzipped; decoding it is left
                // to the caller.
                byte[] Buffers = webServiceEX.DepositeRefund(UnZipClass.ConvertDataSetToZipBuffer(ds), SysVar.sSystemSign);

                webServiceEX.Dispose();
                return Buffers;
            }
            catch
            { return null; }
        }

        /// <summary>
        /// 获取结束时间
        /// </summary>
        public static byte[] GetEndTime()
        {
            if (!SysVar.sWSStatus) return null;
            try
            {
                NorlaDor.YunWebService.POSWebServiceEx webServiceEX = new NorlaDor.YunWebService.POSWebServiceEx();
                webServiceEX.Url = SysVar.YunWebServiceUrl;

                // Only the system signature is sent. Any exception returns null, the same as when
                // the flag is off.
                byte[] Buffers = webServiceEX.GetEndTime(SysVar.sSystemSign);

                webServiceEX.Dispose();
                return Buffers;
            }
            catch
            { return null; }
        }
    }

}
