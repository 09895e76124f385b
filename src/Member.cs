/*
 * Refund looks up the local VIP_SpareJe record for a bill and sends a one-row DataSet describing
 * it to SysWcfService.DepositeRefund. It unzips the reply into a DataSet and, if the reply carries
 * a positive FStatus, writes that status back to the local record. Every failure path returns null
 * and at most writes to the text log, so callers cannot tell the causes apart.
 */
using System;
using System.Linq;
using System.Data;

namespace NorlaDor
{
    class Member
    {
        /// <summary>
        /// 预存退款
        /// </summary>
        /// <param name="FBillID"></param>
        /// <returns></returns>
        public static DataTable Refund(Int64 FBillID,Boolean ModifyState=true)
        {            try
            {
                Int64 finterid = 0;
                int mtype = 1;
                string strSql = string.Format("select * from VIP_SpareJe where FBillOrderID={0}",FBillID);
                DataTable dtFID = DataHelperLocal.GetDataTable(strSql);
                if((dtFID==null)||(dtFID.Rows.Count==0))return null;

                // Only the first matching row is used. An mDatatype of 1 gives type 4 and 3 gives
                // 5, while any other value keeps the default of 1; for example, mDatatype 3 puts 5
                // into the FBillType column below.
                if (CommonFun.ConvertToInt(dtFID.Rows[0]["mDatatype"]) == 1) mtype = 4;//微信退款
                else if (CommonFun.ConvertToInt(dtFID.Rows[0]["mDatatype"]) == 3) mtype = 5;//支付宝退款
                   
                finterid = CommonFun.ConvertToInt64(dtFID.Rows[0]["KInterID"]);
                // Placeholders are filled by position, not by order of appearance: {6} is mtype
                // and {5} is the bill ID. Only records with status 92 or 82 qualify; any other
                // status yields no row, and null is returned without calling the service.
                strSql = "select FBillOrderID,{0} as FCorpID, mVIPID as FMemberID,mHandlersID as FUserID,'{1}' as FSystemAppID,{6} as FBillType,{3} as FClassID,{4} as FStockID,{5} as FBillID from VIP_SpareJe where (FStatus = 92 or FStatus = 82) and KInterID = {2}";
                strSql = string.Format(strSql, SysVar.iCorpID, SysVar.sSystemAppID, finterid, SysVar.iClassID, SysVar.iStockID, FBillID, mtype);

                DataSet ds = DataHelperLocal.GetDataSet(strSql);
                if (ds.Tables[0].Rows.Count == 0) return null;

                //调用退款方法
                byte[] ziparray = SysWcfService.DepositeRefund(ds);
                ds = UnZipClass.ConvertZipBufferToDataSet(ziparray);//解压缩
                if (ds == null) return null;
                DataTable dt = ds.Tables[0];

                if ((dt == null) || (dt.Rows.Count == 0))
                {
                    CommonFun.WriteTxtLog("订单提交失败!请确定网络畅通并尝试重新提交。");
                    return null;
                }
                if (CommonFun.ConvertToInt(dt.Rows[0]["FCurrentStateID"]) < 0)
                {
                    CommonFun.WriteTxtLog(CommonFun.ConvertToString(dt.Rows[0]["FMessage"]));
                    return null;
                }
                // The local status changes only when the reply's FStatus is positive and
                // ModifyState is true. With ModifyState false, the reply is returned and the local
                // row is left as it is.
                if ((CommonFun.ConvertToInt(dt.Rows[0]["FStatus"]) > 0)&ModifyState)
                {
                    strSql = string.Format("UPDATE VIP_SpareJe SET FStatus = {1} WHERE KInterID = {0}", finterid, CommonFun.ConvertToInt(dt.Rows[0]["FStatus"]));
                    DataHelperLocal.ExecuteSQL(strSql);
                }

                return dt;

            }
            catch (Exception er)
            {
                // Any exception, including one from the service call or from decompression, is
                // logged and turned into null.
                CommonFun.WriteTxtLog("撤消消费异常:" + er.Message);
               return null;
            }
        }
    }
}
