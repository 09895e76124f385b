/*
 * Holds the program's shared settings and run state as public static fields: connection and
 * service addresses, store and user identifiers, timer periods in seconds, task-in-progress flags,
 * and the paths and state for upgrade and goods-image downloads. Nothing here locks, so any thread
 * reads and writes the same values directly. The initializers run once, when the class is first
 * used, and they run in the order written. That order matters for the path fields, which are built
 * from Application.StartupPath and from each other.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace NorlaDor
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public static class SysVar
    {
        public static string sLocalCon = "";                  //本地数据库连接串
        public static string YunWebServiceUrl = "";           //云后台接口地址
        public static string MemberServiceUrl = "";           //会员接口地址
        public static bool sWSStatus = true;                  //是否有云后台
        public static string sSystemAppID = "";
        public static string sSystemSign = "";
        public static int iCorpID = 0;
        public static int iStockID = 0;
        public static long iUserID = 0;
        public static int iClassID = 0;
        public static int mFHostID = 0;
        public static int sMemberPoolType = 0;
        public static string iBalanceInfo = "";
        public static int iBalanceMode = 0;
        public static int mFSysStyle = 0;
        public static string FCheckDate = "";
        public static int mMallShopType = 0;
        public static int FSynGoodsImgFlag = 0;
        public static int mFAI_Type = 0;
        public static int mFScaleSpPrice = 0;

        //定时周期(秒)
        public static int FDownBaseTime = 300;
        public static int FUpPosDataTime = 300;
        public static int FUpDepositTime = 300;
        /// <summary>
        /// 3600 seconds is one hour, against 300 seconds (five minutes) for the base-data and
        /// upload timers above.
        /// </summary>
        public static int FDownFileTime = 3600;
        public static int FCheckVelleRa = 10;                 //检查收银程序是否运行
        public static int FGoodsImgTime = 600;                //AI拍照图片同步
        public static string FHostDate = "";
        public static long FPosVerUpgrade = 0;

        //任务状态
        public static bool SynDataFlag = false;
        /// <summary>
        /// Each flag starts false, so no task is marked running when the class is first loaded.
        /// </summary>
        public static bool FUpPosData = false;
        public static bool UpLoadDepositeFlag = false;
        public static bool FSynGoodsImgState = false;
        public static bool DownFileFlag = false;
        public static bool bUploadFlag = false;

        //升级包下载
        public static int DownFileCount = 0;
        public static int DownFileYes = 0;
        public static string updateUrl = "";
        public static string softName = "";
        /// <summary>
        /// Application.StartupPath is the folder of the running executable, without a trailing
        /// backslash.
        /// </summary>
        public static string mCurrentPath = Application.StartupPath;
        /// <summary>
        /// This must stay below mCurrentPath. If it ran first, mCurrentPath would still be null,
        /// and the concatenation would give just "\DownLoad".
        /// </summary>
        public static string mDownLoadPath = mCurrentPath + "\\DownLoad";

        //商品图片
        public static string GoodsImgPath = Application.StartupPath + "\\GoodsImg\\";
        /// <summary>
        /// A single instance, created when the class is first used and shared through this field.
        /// </summary>
        public static DownLoadFile.DownLoadFiles dlf = new DownLoadFile.DownLoadFiles();
        /// <summary>
        /// These start as empty arrays rather than null, so Length reads 0 before they are filled.
        /// </summary>
        public static string[] files_LocaleImgs = new string[0];
        public static string[] files_GoodsImgs = new string[0];
    }
}
