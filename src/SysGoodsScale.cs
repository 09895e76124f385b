/*
 * Sends weighed-goods price data from the local database to networked scales. SendToScales picks
 * the scales that are due and loads the barcode settings from Parameter into SysVar. For each
 * scale it calls BindData to rebuild dtGoods, then picks a sender by the scale's FTypeID. One kind
 * of sender writes a fixed-field PLU text file and calls a native DLL entry point. Another writes
 * a tab-separated PLU file and batch files, then runs an external console program. A third sends
 * records one by one over a socket. dtGoods and sFile are instance state overwritten for every
 * scale, so BindData must run before each sender, and all progress and errors go out through
 * SetLog.
 */
using System;
using System.IO;
using System.Threading;
using System.Data;
using System.Windows.Forms;

namespace NorlaDor
{
    /// <summary>
    /// Not thread-aware: every send path reads and replaces the same dtGoods instance, so one
    /// instance should run one SendToScales call at a time.
    /// </summary>
    class SysGoodsScale
    {
        /// <summary>
        /// Rebuilt by BindData for every scale and read by all senders. FPlu, FNumber and isuse
        /// hold values rewritten by BindData, not the raw database values.
        /// </summary>
        public System.Data.DataTable dtGoods = new System.Data.DataTable();

        //日志记录路径及日志信息
        public delegate void setLog(string msg);
        /// <summary>
        /// Every message is raised only when a handler is attached; with no subscriber, failures
        /// pass silently.
        /// </summary>
        public event setLog SetLog;

        // 配送单文件全路径
        private string sFile = "";

        /// <summary>
        /// Loads goods with FPriceMode &gt; 0 and isuse 1 or 2 that were modified after mLastTime,
        /// gives each a scale PLU number, and sorts the rows by that number. FUnitID is not looked
        /// up; it is emitted as the constant column FUnitType.
        /// </summary>
        private void BindData(long mLastTime,int FUnitID)
        {            
            // {0}, {1} and {2} are filled by String.Format below, so the values go into the SQL as
            // literal text. The sub-select keeps, per FGoodID, the highest MEntryID among active
            // entries (FDatatype 13, FState 1, current local time between FStarTime and FEndTime)
            // for the store. That entry's price wins; without one, lsj is used. Dividing by 1.0000
            // keeps the price from being integer-typed.
            String sql = @"SELECT 0 as FPlu,g.FItemID, g.FNumber, g.prmc, g.ggxh,
                    g.FPriceMode,ifnull(c.FPrice,g.lsj)/1.0000 as lsj, g.vipdj, g.prtm,
                    g.UnitName,g.isuse,1 as IsStorage,g.SaveCyc, {0} as FUnitType
                    FROM ProductK as g INNER JOIN ProductLb as l ON g.prlbID = l.LB_ID LEFT OUTER JOIN 
                    (Select FGoodID,FPrice From  y_AdjPriceDetail as a INNER JOIN 
                    (Select Max(MEntryID) as MEntryID from y_AdjPriceDetail where (FDatatype = 13) and FStockID = {1} and (FState = 1) 
                    and FStarTime <= datetime('now','localtime') and FEndTime >= datetime('now','localtime') Group by FGoodID) as b ON a.MEntryID = b.MEntryID
                    ) as c On g.FItemID = c.FGoodID   
                    where (g.FPriceMode > 0) and g.FModifyTime > {2} and (g.isuse > 0) and (g.isuse < 3)";
            // When mFScaleSpPrice is 1, adjustment prices are ignored and the list price lsj is
            // sent.
            if (SysVar.mFScaleSpPrice == 1)
            {
                // The store id is still consumed as {1}={1}, an always-true test, so the same
                // three Format arguments fit both query strings.
                sql = @"SELECT 0 as FPlu,g.FItemID, g.FNumber, g.prmc, g.ggxh,g.FPriceMode,g.lsj,  
                    g.vipdj, g.prtm,g.UnitName,g.isuse,1 as IsStorage,g.SaveCyc, {0} as FUnitType
                    FROM ProductK as g INNER JOIN ProductLb as l ON g.prlbID = l.LB_ID 
                    where (g.FPriceMode > 0) and (g.isuse > 0) and (g.isuse < 3) and {1}={1} and g.FModifyTime > {2}";
            }
            
            

            dtGoods = DataHelperLocal.GetDataTable(String.Format(sql, FUnitID, SysVar.iStockID, mLastTime));

            string strBarCode = "";
            string strProPLU = "";
            // Running counter from 1 in query order; every row gets it in FPlu, and modes 7 and 10
            // also use it as the PLU number in isuse.
            int iPlu = 1;
            foreach (DataRow dr in dtGoods.Rows)
            {
                dr["FPlu"] = iPlu;
                switch (SysVar.iBalanceMode)
                {
                    // Example with FItemID 123 and iBalanceInfo "21": "0000000123" gives last five
                    // "00123", so FNumber becomes "2100123" and isuse the running number. The
                    // seven leading zeros make sure there are always at least five characters to
                    // take.
                    case 7:
                        strBarCode = "0000000" + CommonFun.ConvertToString(dr["FItemID"]);
                        strProPLU = SysVar.iBalanceInfo + strBarCode.Substring(strBarCode.Length - 5, 5);
                        dr["FNumber"] = strProPLU;
                        dr["isuse"] = iPlu;
                        break;
                    // Modes 8 and 9 take the PLU from the last three digits of prtm, e.g.
                    // "2012345" gives 345. A prtm of five or fewer characters leaves isuse at its
                    // query value of 1 or 2.
                    case 8:
                    case 9:
                        strBarCode = dr["prtm"].ToString();
                        if (strBarCode.Length > 5)
                        {
                            strProPLU = strBarCode.Substring(strBarCode.Length - 3, 3);
                            dr["isuse"] = CommonFun.ConvertToInt(strProPLU);
                        }
                        break;
                    // Same as mode 7 but built from the existing FNumber, e.g. FNumber "456" with
                    // iBalanceInfo "21" gives "2100456".
                    case 10:
                        strBarCode = "0000000" + CommonFun.ConvertToString(dr["FNumber"]);
                        strProPLU = SysVar.iBalanceInfo + strBarCode.Substring(strBarCode.Length - 5, 5);
                        dr["FNumber"] = strProPLU;
                        dr["isuse"] = iPlu;
                        break;
                    // Other modes keep FNumber and take the PLU from its last three digits, so
                    // FNumbers sharing their last three digits get the same PLU.
                    default:
                        strBarCode = dr["FNumber"].ToString();
                        if (strBarCode.Length > 5)
                        {
                            strProPLU = strBarCode.Substring(strBarCode.Length - 3, 3);
                            dr["isuse"] = CommonFun.ConvertToInt(strProPLU);
                        }
                        break;
                }
                iPlu++;
            }
            // Sorting by isuse makes every sender emit records in PLU order; ToTable produces a
            // new table that replaces dtGoods.
            DataView dv = dtGoods.DefaultView;
            dv.Sort = "isuse";
            dtGoods = dv.ToTable();
        }

        public void SendToScales(long mModifyTime)
        {
            try
            {
                // Only scales with FTypeID above 3, automatic download enabled and an FLastTime
                // older than mModifyTime are processed; an empty result ends the run with nothing
                // sent.
                String sql = String.Format("select * from t_BS_ScaleInfo where (FTypeID > 3) and FAutoDownFlag = 1 and FLastTime < {0}",mModifyTime);
                DataTable dt = DataHelperLocal.GetDataTable(sql);
                if (dt == null || dt.Rows.Count == 0) return;

                // Rows[0] expects the Parameter table to hold at least one row; an empty table
                // throws, and the outer catch logs it and ends the run.
                sql = "SELECT BalanceInfo,BalanceMode FROM Parameter";
                DataTable dts = DataHelperLocal.GetDataTable(sql);
                DataRow dr = dts.Rows[0];
                SysVar.iBalanceInfo = CommonFun.ConvertToString(dr["BalanceInfo"]);
                SysVar.iBalanceMode = CommonFun.ConvertToInt(dr["BalanceMode"]);

                string sIP = "";
                long mlasttime = 0;
                int iTypeid = 0;
                // The starting value 4 is always replaced by the scale's own FUnitID before it is
                // used.
                int FUnitID = 4;
                foreach (DataRow drScale in dt.Rows)
                {
                    sIP = CommonFun.ConvertToString(drScale["FNumber"]);
                    if (SetLog != null) SetLog(DateTime.Now.ToString() + ":秤重商品开始下传电子秤IP<" + sIP + ">" + "\r\n");

                    mlasttime = CommonFun.ConvertToInt64(drScale["FLastTime"]);
                    FUnitID = CommonFun.ConvertToInt(drScale["FUnitID"]);
                    iTypeid = CommonFun.ConvertToInt(drScale["FTypeID"]);
                    int fscaleid = CommonFun.ConvertToInt(drScale["FItemID"]);

                    // Called per scale because each scale has its own FLastTime and FUnitID, so
                    // each gets only the goods changed since its last successful download.
                    BindData(mlasttime, FUnitID);

                    // FTypeID 7 and any unlisted type only run BindData and send nothing. Only
                    // type 4 receives mModifyTime; it stores that value as the scale's new
                    // FLastTime on success, while the other types receive the scale's stored
                    // FLastTime.
                    switch (iTypeid)
                    {
                        case 4://大华
                            SendToScales_DH(sIP, mModifyTime, fscaleid);
                            break;
                        case 5://寺岗
                            SendToScales_SG(sIP, mlasttime, fscaleid);
                            break;
                        case 6://顶尖
                            SendToScales_DJ(sIP, mlasttime, fscaleid);
                            break;
                        case 7://耀华
                            break;
                        case 8:////大华V6
                            SendToScales_DhSv(sIP, mlasttime, fscaleid);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The try covers the whole loop, so an exception on one scale also skips every
                // scale after it.
                if (SetLog != null) SetLog(DateTime.Now.ToString() + "下传电子秤exception:" + ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// Takes no arguments. Both type 4 and type 8 senders write dhip.ini and temp\Pro_Plu.txt
        /// just before calling it, then turn its integer result into log lines (0 success, negative
        /// values errors).
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DhScalePluNet.dll", EntryPoint = "dhSendPluDefault")]
        static extern int dhSendPluDefault();

        /// <summary>
        /// 下传大华购物秤V6商品资料
        /// </summary>
        /// <returns></returns>
        private bool A_SaveDahuaPluSv()
        {
            // FileMode.Create truncates any earlier file. The temp folder must exist; the
            // constructors sit outside the try, so a failure here goes to the caller's catch.
            string fNamePlu = Application.StartupPath + "\\temp\\Pro_Plu.txt";
            FileStream fs = new FileStream(fNamePlu, FileMode.Create);
            StreamWriter SW = new StreamWriter(fs, System.Text.Encoding.Default);

            decimal dPrice;
            string s1 = "";
            string sPlu = "";
            string strNumber = "";
            string sPrmc = "";
            string sPrice = "";
            string sFduedate = "";
            string sStr = "";
            string sBalanceInfo = SysVar.iBalanceInfo;
            string strPriceMode = "0";

            try
            {
                // Example: isuse 12, FNumber "2100123", lsj 12.345, FPriceMode 2, SaveCyc 7,
                // iBalanceInfo "21", name "X" gives "1P0012A2100123001234" + "1" + "000000" +
                // "007" + "21" + the zero run + "##X####". PadLeft only sets a minimum width, so
                // longer values shift the later fields.
                string sFormat = "1P{0}A{1}{2}{3}000000{4}{5}000000000000000000000000000000000000000000000000##{6}####";

                // The query sets IsStorage to 1 on every row, so this filter keeps all rows.
                foreach (DataRow dw in dtGoods.Select("IsStorage=1"))
                {

                    strNumber = CommonFun.ConvertToString(dw["FNumber"]);
                    s1 = CommonFun.ConvertToString(CommonFun.ConvertToInt(dw["isuse"]));
                    sPlu = s1.PadLeft(4, '0');

                    // The price is turned into whole cents by rounding down, e.g. 3.999 becomes
                    // 399, padded to six digits.
                    dPrice = CommonFun.ConvertToDecimal(dw["lsj"]) * 100;
                    sPrice = Math.Floor(dPrice).ToString();
                    sPrice = sPrice.PadLeft(6, '0');

                    s1 = CommonFun.ConvertToInt(dw["SaveCyc"]).ToString();
                    sFduedate = s1.PadLeft(3, '0');

                    sPrmc = CommonFun.ConvertToString(dw["prmc"]);
                    strPriceMode = "0";
                    // Only FPriceMode 2 sets the flag to "1"; every other positive mode writes
                    // "0".
                    if (CommonFun.ConvertToInt(dw["FPriceMode"]) == 2) strPriceMode = "1";
                    
                    sStr = string.Format(sFormat, sPlu, strNumber, sPrice, strPriceMode, sFduedate, sBalanceInfo, sPrmc) + "\r\n";
                    SW.Write(sStr);
                }
                return true;
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(ex.Message);
                return false;
            }
            finally
            {
                // The finally block also runs after return true, so the file is only complete once
                // the writers are closed, before the caller runs the native send.
                SW.Flush();
                SW.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// 大华购物秤V6下传 
        /// </summary>
        /// <param name="strIP">秤IP地址</param>
        /// <param name="mLastTime">LasTime</param>
        private void SendToScales_DhSv(string strIP, long mLastTime, int FScaleId)
        {
            // The order matters: the IP file and the PLU file must both be written before
            // dhSendPluDefault runs. A failed PLU write returns without sending, but a failed IP
            // write is only logged.
            try
            {
                //更改IP
                A_SaveDahuaIP(strIP);

                if (!A_SaveDahuaPluSv()) return;

                int ret = dhSendPluDefault();

                switch (ret)
                {
                    // The count logged is every row in dtGoods. On success this path writes only a
                    // log line and leaves t_BS_ScaleInfo as it is.
                    case 0: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">下传成功.下传条数<" + dtGoods.Rows.Count.ToString() + ">");
                        break;
                    case -1: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">连接失败.");
                        break;
                    case -2: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">通讯失败(服务器无响应，或服务器返回数据错误)！");
                        break;
                    case -3: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">发送失败(写发送缓冲失败)！");
                        break;
                    case -4: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">连接断开！");
                        break;
                    case -5: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">待发送数据为空！");
                        break;
                    case -6: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">用户手动退出！");
                        break;
                    case -7: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">目标IP为空！");
                        break;
                    case -9: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">通讯未全部成功，某IP出错，具体信息保存在return.txt中 ！");
                        break;
                    case -12: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">dhpluversion.int为空或设置错误！");
                        break;
                    case -13: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">dhplupathname.ini为空或设置错误！");
                        break;
                    case -14: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">dhplupathname.ini中读取的Plu路径不对,所指向的Plu文件不存在！");
                        break;
                    case -15: if (SetLog != null) SetLog("大华秤ID<" + strIP + ">Plu文本为空或者设置错误(如:Plu版本与Plu文本内容不一致等)！");
                        break;
                }

            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(ex.Message);
            }
        }

        /// <summary>
        /// Double quotes are removed because the address is placed inside quoted command-line
        /// arguments. The steps run in order: batch files, then PLU.txt, then the console download,
        /// which only runs if PLU.txt was written.
        /// </summary>
        private void SendToScales_DJ(string IPaddr, long mLastTime, int FScaleId)
        {
            IPaddr = (IPaddr ?? "").Replace("\"", "");

            //设置相关参数
            if (!DingJian_SDK_SetBat(IPaddr))
            {
                if (SetLog != null) SetLog("设置IP参数失败！");
                return;
            }

            //生成PLU资料
            if (DingJian_SDK_PLU(IPaddr))
            {
                //调用命令下发PLU资料
                DingJian_SDK_PLU_Run(IPaddr);
            }
        }

        /// <summary>
        /// Writes PLU.txt as a tab-separated table: the sField header row, then one line per
        /// dtGoods row with no IsStorage filter. sFile is left pointing at that path.
        /// </summary>
        private bool DingJian_SDK_PLU(string IPaddr)
        {
            bool blRes = false;
            sFile = Application.StartupPath + "\\AclasSDK\\PLU.txt";

            string sTemp = "";

            string sField = "ID\tItemCode\tDepartmentID\tGroupID\tName1\tName2\tName3\tPrice\tUnitID\tBarcodeType1\tBarcodeType2\tLabel1ID\tLabel2ID\tProducedDate\tFreshnessDate\tValidDate\tPackageType\tPackageWeight\tPackagePrice\tPackageRange\tPackageDays\tPackageHours\tText1ID\tText2ID\tText3ID\tText4ID\tText5ID\tText6ID\tText7ID\tText8ID\tDiscountID\tDiscountRate\tHalfDiscount\tQuarterDiscount\tTareID\tTareValue\tIceID\tICEValue\tOriginID\tTraceabilityID\tLimitPrice\tTax1\tTax2\tTax3\tTax4\tFlag1\tFlag2\tFlag3\tProducedDateRule\tFreshnessDateFrom\tValidDateFrom\tPackageDateFrom\tSpeedCode\tPosition1\tSalesCategory\tDiscountBeginTime\tDiscountEndTime\tDiscountPrice\tDiscountFlag\t\r\n";
            // Values go to header columns by position: {0} and {1} both carry the PLU (ID and
            // ItemCode), {2} the department, {3} Name1, {4} Price, {5} UnitID and {6}
            // BarcodeType1. The other columns are fixed values.
            string sFormat = "{0}\t{1}\t{2}\t1\t{3}\t\t\t{4}\t{5}\t{6}\t0\t1\t0\t2014/9/22 15:06:00\t0\t0\t0\t{7}\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t1\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0\t\t0\t\t1899/12/30\t1899/12/30\t0\t0\t";
            try
            {
                //清空文件
                StreamWriter mySW = new StreamWriter(sFile);
                mySW.Close();

                //写文本
                StreamWriter SW = new StreamWriter(sFile, false, System.Text.Encoding.Default);

                DataTable dt = dtGoods;
                string sNumber = "";
                string sPLU = "";
                string sUnit = "";
                string sPrmc = "";
                string sPrice = "";
                string sDep = "";
                string sWeighMode = "2";
                // sWeighMode goes into the BarcodeType1 column: 7 for balance modes 1, 3, 4, 5, 6
                // and 9, otherwise 2.
                if (SysVar.iBalanceMode == 1 || SysVar.iBalanceMode == 3 || SysVar.iBalanceMode == 4 || SysVar.iBalanceMode == 5 || SysVar.iBalanceMode == 6 || SysVar.iBalanceMode == 9)
                {
                    sWeighMode = "7";
                }
                //插入标题
                SW.Write(sField);

                foreach (DataRow dw in dt.Rows)
                {
                    sNumber = dw["FNumber"].ToString();
                    // The first two characters of FNumber are the department and the rest, parsed
                    // as a number, is the PLU; e.g. "2100123" gives department "21" and PLU 123.
                    // An FNumber under two characters throws, so the method logs and returns false
                    // and no download runs.
                    sPLU = CommonFun.ConvertToInt(sNumber.Substring(2, sNumber.Length - 2)).ToString();
                    sDep = sNumber.Substring(0, 2);
                    sPrmc = CommonFun.ConvertToString(dw["prmc"]);
                    // Unlike the other formats, the price is written as a decimal number, not in
                    // cents.
                    sPrice = CommonFun.ConvertToDecimal(dw["lsj"]).ToString();
                    sUnit = CommonFun.ConvertToInt(dw["FUnitType"]).ToString();
                    // FPriceMode 2 forces unit code 10; otherwise the scale's FUnitID, carried as
                    // FUnitType, is used.
                    if (CommonFun.ConvertToInt(dw["FPriceMode"]) == 2) sUnit = "10";
                    string sSaveCyc = CommonFun.ConvertToInt(dw["SaveCyc"]).ToString();

                    sTemp = string.Format(sFormat, sPLU, sPLU, sDep, sPrmc, sPrice, sUnit, sWeighMode, sSaveCyc);
                    sTemp += "\r\n";

                    SW.Write(sTemp);
                }
                SW.Close();
                blRes = true;
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog("错误：" + ex.Message);
            }
            return blRes;
        }

        /// <summary>
        /// Starts the console program to download PLU.txt to the given host. The fixed two-second
        /// sleep blocks the calling thread before the next scale is handled.
        /// </summary>
        private static void DingJian_SDK_PLU_Run(string IPADDR)
        {
            string sAppPath = Application.StartupPath;

            string[] Params = new string[1];
            Params[0] = " -h \"" + IPADDR + "\" -t Down -b PLU -n \"" + sAppPath + "\\AclasSDK\\PLU.txt\" -f Ansi";
            CommonFun.StartProcess(Application.StartupPath + "\\AclasSDK\\AclasSDKConsole.exe", Params);
            System.Threading.Thread.Sleep(2000);
        }

        /// <summary>
        /// Writes three batch files into the AclasSDK folder, each holding one console command and
        /// a Pause: clear all PLUs, download HotKey.txt, and download PLU.txt. Each file is emptied
        /// first and then rewritten in the default ANSI encoding. None of them is run here, and
        /// sFile is left on the last one.
        /// </summary>
        private bool DingJian_SDK_SetBat(string IPaddr)
        {
            bool blRes = false;
            string sTemp = "";
            string sAppPath = Application.StartupPath;

            try
            {
                #region 1清除电子秤商品资料

                sFile = sAppPath + "\\AclasSDK\\Clear PLU.bat";
                StreamWriter SW1 = new StreamWriter(sFile);
                SW1.Close();

                StreamWriter mySW1 = new StreamWriter(sFile, false, System.Text.Encoding.Default);

                //构造命令参数
                sTemp = "AclasSDKConsole.exe -h \"" + IPaddr + "\" -t Del -b PLU -n \"*\" -f Ansi";
                sTemp += "\r\n";
                sTemp += "Pause";
                mySW1.Write(sTemp);
                mySW1.Close();
                #endregion

                #region 2下发按键命令
                //清空文件
                sFile = Application.StartupPath + "\\AclasSDK\\DownLoad HotKey.bat";
                StreamWriter mySW = new StreamWriter(sFile);
                mySW.Close();

                StreamWriter mySW2 = new StreamWriter(sFile, false, System.Text.Encoding.Default);

                //构造命令参数
                sTemp = "AclasSDKConsole.exe -h \"" + IPaddr + "\" -t Down -b HotKey -n \"" + sAppPath + "\\AclasSDK\\HotKey.txt\" -f Ansi";
                sTemp += "\r\n";
                sTemp += "Pause";
                mySW2.Write(sTemp);
                mySW2.Close();

                #endregion

                #region 3写下发商品资料命令

                //清空文件
                sFile = Application.StartupPath + "\\AclasSDK\\DownLoad PLU.bat";
                StreamWriter mySW3 = new StreamWriter(sFile);
                mySW3.Close();

                StreamWriter mySW4 = new StreamWriter(sFile, false, System.Text.Encoding.Default);
                //构造命令参数
                sTemp = "AclasSDKConsole.exe -h \"" + IPaddr + "\" -t Down -b PLU -n \"" + sAppPath + "\\AclasSDK\\PLU.txt\" -f Ansi";
                sTemp += "\r\n";
                sTemp += "Pause";

                mySW4.Write(sTemp);
                mySW4.Close();

                #endregion
                blRes = true;
            }
            catch (Exception ex)
            {
                blRes = false;
                if (SetLog != null) SetLog("错误：" + ex.Message);
            }
            return blRes;
        }

        private int GetPortFromIP(string szIPAddr)
        {
            string[] IP;
            IP = szIPAddr.Split(new Char[] { '.' });
            if (IP != null)
            {
                if (IP.Length >= 4)
                {
                    return (2000 + int.Parse(IP[3]));
                }
            }
            return 0;
        }

        /// <summary>
        /// Opens one connection, where a handle above 0 means connected. It sends one PluFIle
        /// record per stored row, stops at the first reply other than 6, and always disconnects
        /// before logging.
        /// </summary>
        private void SendToScales_SG(string IPADDR, long mLastTime, int FScaleId)
        {
            int nPort = GetPortFromIP(IPADDR);
            int Socket = DllCall.Connect(IPADDR, nPort);
            PluFIle PluData;
            int iReply;
            string sItemCode, temp;
            int i;
            //下发商品
            if (Socket > 0)
            {
                #region --下发PLU--
                temp = "";
                // Counts the goods the scale took; iReply stays 6 unless it refused one.
                int iSent = 0;
                iReply = 6;
                foreach (DataRow dr in dtGoods.Select("IsStorage=1"))
                {
                    PluData = new PluFIle();
                    PluData.Initialize();
                    temp = dr["FNumber"].ToString();
                    // FNumbers shorter than seven characters are skipped and not counted in iSent.
                    if (temp.Length < 7)
                    {
                        continue;
                    }
                    // The last five characters become the PLU number; non-digit characters make
                    // Convert.ToInt32 throw, which ends the method before Disconnect.
                    temp = temp.Substring(temp.Length - 5);
                    PluData.PLUNo = Convert.ToInt32(temp);
                    int iWeightUnit = 0;
                    if (CommonFun.ConvertToInt(dr["FPriceMode"]) == 2) iWeightUnit = 1;
                    PluData.WeightUnit = iWeightUnit;  //2：公斤，1：磅
                    PluData.UPriceOverride = 0;
                    // Price in whole cents, rounded down, e.g. 12.345 becomes 1234.
                    temp = Math.Floor(CommonFun.ConvertToDecimal(dr["lsj"]) * 100).ToString();
                    PluData.UPrice = Convert.ToInt32(temp);
                    PluData.LabelFormat1 = 17;
                    // Balance mode 2 uses BarFormat 9 and an item code of the last four digits
                    // plus six zeros; other modes use 5 and the last five plus five zeros. For
                    // "2100123" that gives "0123000000" or "0012300000", always ten characters.
                    if (SysVar.iBalanceMode == 2)
                    {
                        PluData.BarFormat = 9;
                    }
                    else
                    {
                        PluData.BarFormat = 5;
                    }
                    // iBalanceInfo must be numeric text here, e.g. "21" gives 21; anything else
                    // throws.
                    PluData.EANFlags = Convert.ToInt32(SysVar.iBalanceInfo);
                    if (SysVar.iBalanceMode == 2)
                    {
                        temp = dr["FNumber"].ToString();
                        sItemCode = temp.Substring(temp.Length - 4) + "000000";
                    }
                    else
                    {
                        temp = dr["FNumber"].ToString();
                        sItemCode = temp.Substring(temp.Length - 5) + "00000";
                    }
                    SetBytes(PluData.EAN_Data.ItemCode, sItemCode);
                    PluData.EAN_Data.BarCodeType = 0; //13
                    PluData.EAN_Data.BarRightData = 1;
                    PluData.MG = 997;
                    PluData.SBDate = 0;
                    PluData.UBDate = CommonFun.ConvertToInt(dr["SaveCyc"]);
                    PluData.SPMessage[0].TwsFontSize = 20;
                    SetBytes(PluData.SPMessage[0].TxtValue, "");
                    // Slots 0 and 2 get the text 成份1 and 成份3, and slot 1 gets an empty string.
                    for (i = 0; i < 3; i++)
                    {
                        PluData.Ingredient[i].TwsFontSize = 20;
                        if (i == 1)
                        {
                            SetBytes(PluData.Ingredient[i].TxtValue, "");
                        }
                        else
                            SetBytes(PluData.Ingredient[i].TxtValue, String.Format("成份{0}", i + 1));

                    }

                    PluData.Discount.StartDate = 240714;
                    PluData.Discount.EndDate = 250714;
                    PluData.Discount.StartTime = 1400;
                    PluData.Discount.EndTime = 1500;
                    PluData.Discount.DisType = 3;
                    PluData.Discount.MarkDown = 1;
                    PluData.Discount.FirstLIM = 200;
                    PluData.Discount.SecondLIM = 300;
                    PluData.Discount.Within1stLIM = 1000;
                    PluData.Discount.Within2ndLIM = 2000;

                    PluData.Commodity[0].TwsFontSize = 21;
                    SetBytes(PluData.Commodity[0].TxtValue, dr["prmc"].ToString());

                    // The record is passed by reference to the native call, and its reply decides
                    // whether the loop goes on.
                    iReply = DllCall.SendLabelPLU(Socket, ref PluData);
                    if (iReply != 6)
                    {
                        break;
                    }
                    iSent++;

                    // Pumps pending window messages between records so a long send does not freeze
                    // the UI.
                    Application.DoEvents();
                }


                #endregion
                Application.DoEvents();
                DllCall.Disconnect(Socket);
                // If every row was skipped or there were none, iReply is still 6, so the log
                // reports success with a count of 0.
                if (SetLog != null) SetLog("寺岗秤ID<" + IPADDR + (iReply == 6 ? ">下传成功" : ">下传失败") + ".下传条数<" + iSent.ToString() + ">");

            }
            else
            {
                string sMsg = "电子称【" + IPADDR + "】连接错误，无法下传！";
                if (SetLog != null) SetLog(sMsg);
            }
        }

        /// <summary>
        /// Encodes with the system default ANSI code page and copies at most the destination's
        /// length. Longer text is cut off at the buffer size, and bytes past a shorter text keep
        /// their earlier contents.
        /// </summary>
        private void SetBytes(byte[] dstbyt, string srcstr)
        {
            byte[] srcBytes = System.Text.Encoding.Default.GetBytes(srcstr);
            Buffer.BlockCopy(srcBytes, 0, dstbyt, 0, Math.Min(srcBytes.Length, dstbyt.Length));
        }

        /// <summary>
        /// Uses the same native call as the type 8 path but with the A_SaveDahuaPlu format. Only on
        /// result 0 does it store mLastTime as this scale's FLastTime, so the next run sends only
        /// goods modified after it.
        /// </summary>
        private void SendToScales_DH(string strIP, long mLastTime, int FScaleId)
        {
            try
            {
                //更改IP
                A_SaveDahuaIP(strIP);

                if (!A_SaveDahuaPlu()) return;

                int ret = dhSendPluDefault();

                switch (ret)
                {
                    case 0:
                        if (SetLog != null) SetLog("大华秤ID<" + strIP + ">下传成功.下传条数<" + dtGoods.Rows.Count.ToString() + ">");
                        string sql = String.Format("Update t_BS_ScaleInfo Set FLastTime = {0} where FItemID = {1}", mLastTime,FScaleId);
                        DataHelperLocal.ExecuteSQL(sql);
                        break;
                    case -1: if (SetLog != null) SetLog("连接失败.");
                        break;
                    case -2: if (SetLog != null) SetLog("通讯失败(服务器无响应，或服务器返回数据错误)！");
                        break;
                    case -3: if (SetLog != null) SetLog("发送失败(写发送缓冲失败)！");
                        break;
                    case -4: if (SetLog != null) SetLog("连接断开！");
                        break;
                    case -5: if (SetLog != null) SetLog("待发送数据为空！");
                        break;
                    case -6: if (SetLog != null) SetLog("用户手动退出！");
                        break;
                    case -7: if (SetLog != null) SetLog("目标IP为空！");
                        break;
                    case -9: if (SetLog != null) SetLog("通讯未全部成功，某IP出错，具体信息保存在return.txt中 ！");
                        break;
                    case -12: if (SetLog != null) SetLog("dhpluversion.int为空或设置错误！");
                        break;
                    case -13: if (SetLog != null) SetLog("dhplupathname.ini为空或设置错误！");
                        break;
                    case -14: if (SetLog != null) SetLog("dhplupathname.ini中读取的Plu路径不对,所指向的Plu文件不存在！");
                        break;
                    case -15: if (SetLog != null) SetLog("Plu文本为空或者设置错误(如:Plu版本与Plu文本内容不一致等)！");
                        break;
                }

            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(ex.Message);
            }
        }

        /// <summary>
        /// Overwrites dhip.ini in the startup folder with one line, the address, a tab and 3. Write
        /// errors are logged and swallowed, so the send goes on with whatever the file already
        /// held.
        /// </summary>
        private void A_SaveDahuaIP(string strIP)
        {
           

            string sFormat="{0}\t3";
            string sStr = string.Format(sFormat,strIP);

            try
            {
                //写IP文件
                string sFname = Application.StartupPath + "\\dhip.ini";
                StreamWriter sw = new StreamWriter(sFname);
                sw.Write(sStr);
                sw.Close();
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(ex.Message);
            }
        }

        /// <summary>
        /// Same row rules as A_SaveDahuaPluSv, but the layout differs: the price-mode flag follows
        /// the price as {6}, iBalanceInfo is written twice (e.g. "21" becomes "2121"), and the name
        /// appears three times.
        /// </summary>
        private bool A_SaveDahuaPlu()
        {
            string fNamePlu = Application.StartupPath + "\\temp\\Pro_Plu.txt";
            FileStream fs = new FileStream(fNamePlu, FileMode.Create);
            StreamWriter SW = new StreamWriter(fs, System.Text.Encoding.Default);

            decimal dPrice;
            string s1 = "";
            string sPlu = "";
            string strNumber = "";
            string sPrmc = "";
            string sPrice = "";
            string sFduedate = "";
            string sStr = "";
            string sBalanceInfo = SysVar.iBalanceInfo + SysVar.iBalanceInfo;
            string strPriceMode = "0";

            try
            {
                // Example: isuse 12, FNumber "2100123", lsj 5.00, FPriceMode 1, SaveCyc 3,
                // iBalanceInfo "21", name "X" gives "1P0012A2100123000500" + "0" + "000000" +
                // "003" + "2121" + the fixed digit run + "##X##X##X".
                string sFormat = "1P{0}A{1}{2}{6}000000{3}{4}0000000000000000000002000000000000000000000000##{5}##{5}##{5}";

                foreach (DataRow dw in dtGoods.Select("IsStorage=1"))
                {

                    strNumber = CommonFun.ConvertToString(dw["FNumber"]);
                    s1 = CommonFun.ConvertToString(CommonFun.ConvertToInt(dw["isuse"]));
                    sPlu = s1.PadLeft(4, '0');

                    dPrice = CommonFun.ConvertToDecimal(dw["lsj"]) * 100;
                    sPrice = Math.Floor(dPrice).ToString();
                    sPrice = sPrice.PadLeft(6, '0');

                    s1 = CommonFun.ConvertToInt(dw["SaveCyc"]).ToString();
                    sFduedate = s1.PadLeft(3, '0');

                    sPrmc = CommonFun.ConvertToString(dw["prmc"]);
                    strPriceMode = "0";
                    if (CommonFun.ConvertToInt(dw["FPriceMode"]) == 2) strPriceMode = "1";
                    
                    sStr = string.Format(sFormat, sPlu, strNumber, sPrice, sFduedate, sBalanceInfo, sPrmc ,strPriceMode) + "\r\n";
                    SW.Write(sStr);
                }
                return true;
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(ex.Message);
                return false;
            }
            finally
            {
                SW.Flush();
                SW.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// 下传条码电子称
        /// </summary>
        /// <param name="strIP">IP地址</param>
        /// <param name="mLastTime">LasTime</param>
        /// <returns>是否下传成功</returns>
        private bool SendToScales_TLD(string strIP, long mLastTime, int FScaleId)
        {
            try
            {
                // An empty or missing goods table counts as success and leaves FLastTime
                // unchanged.
                DataTable dt = dtGoods;
                if (dt == null || dt.Rows.Count == 0) return true;

                //准备数据
                MTScale.BillXml.CreateTaskXml();
                MTScale.BillXml.CreateDeviceXml(strIP, "3001", "bCom", "1","1");
                MTScale.BillXml.CreateCommandXml();
                MTScale.BillXml.CreateDataXml(dt);

                //传输
                MTScale.MTscale.SendScale();

                string sret = MTScale.BillXml.CheckResult();
                if (sret.Equals("1"))
                {
                    //如果传输成功
                    string sql = String.Format("Update t_BS_ScaleInfo Set FLastTime = {0} where FItemID = {1}", mLastTime,FScaleId);
                    DataHelperLocal.ExecuteSQL(sql);
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (SetLog != null) SetLog(System.DateTime.Now.ToString() + "SendToScales_TLD出错:" + ex.Message + "\r\n");
            }

            return false;
        }
    }
}
