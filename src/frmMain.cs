/*
 * Runs a tray-resident console that keeps POS data exchange, upgrade-package download and a local
 * AI recognition service going. A once-per-second System.Timers.Timer counts seconds in iTime and,
 * whenever that count reaches a multiple of a SysVar interval, starts a PosDataExchange job on its
 * own thread. A SysVar busy flag, set before each thread starts, keeps a second copy of the same
 * job from starting. The start and stop menu items and a full sync on a worker thread decide
 * whether that timer runs. A message filter turns four custom window messages into the same
 * actions. Closing only hides the window unless an explicit exit path sets bAllowClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Timers;
using System.Threading;
using System.Drawing;
using Newtonsoft.Json.Linq;
using PluSoft.Utils;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using System.IO.Compression;

namespace NorlaDor
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Base address of the local HTTP service that Czl_SetStart, Czl_GetRegister and
        /// Czl_GetCameraImg query at /config, /register and /camera-images.
        /// </summary>
        public static string url = "http://127.0.0.1:17339";
        public static int mCorpID = 0;
        private static Mutex mut = new Mutex();
        private string softName = "";
        private string updateUrl = string.Empty;
        /// <summary>
        /// Last custom message id seen by MsgFilter. It is static so the nested filter can write
        /// it, and ShowFormHandle reads it right after the filter sets it.
        /// </summary>
        public static int msgID = 0;
        Dictionary<string, string> serviceLog = new Dictionary<string, string>();
        /// <summary>
        /// Read by frmMain_FormClosing. frmMain_Shown resets it to false; tsExit_Click and the
        /// VelleRa check in Timer_Elapsed set it to true.
        /// </summary>
        Boolean bAllowClose = false;
        /// <summary>
        /// When true, frmMain_Shown starts a full sync through tsm_star_Click.
        /// </summary>
        Boolean bAutoStar = true;

        public frmMain()
        {
            InitializeComponent();
            KeyDown += new KeyEventHandler(this.frmMain_KeyDown);
            // Application.AddMessageFilter makes the filter see every message of this thread's
            // message loop before dispatch, so ShowFormHandle runs on the UI thread.
            MsgFilter mf = new MsgFilter();
            mf.ShowFormHandle += new MsgFilter.setFormShow(ShowFormHandle);
            Application.AddMessageFilter(mf);
        }

        /// <summary>
        /// Branches on msgID, which MsgFilter sets just before it raises this event. The first two
        /// branches reload system parameters and then start a full sync. The second also restarts
        /// the AI service and does not show the form. The third shows the form and starts a
        /// download. The fourth starts only the retail bill upload.
        /// </summary>
        private void ShowFormHandle()
        {
            if (msgID == 0x80F0)
            {
                this.Show();
                TopMost = true;
                SysClass.GetSysPara(this);
                // Called with null arguments as an ordinary method. It disables start, enables
                // stop, stops timer1 and starts startDataExchange on a worker thread.
                this.tsm_star_Click(null,null);
            }
            else if (msgID == 0x80F1)
            {
                DataExc_SetLog(System.DateTime.Now.ToString() + "  重新获取系统参数。\r\n");
                SysClass.GetSysPara(this);
                AI_Start();
                this.tsm_star_Click(null, null);
            }
            else if (msgID == 0x80F2)
            {
                DataExc_SetLog(System.DateTime.Now.ToString() + "  开始下载更新程序。\r\n");
                this.Show();
                TopMost = true;
                this.tsm_downfile_Click(null, null);
            }else if (msgID == 0x80F3)
            {
                this.setPosDataBill();
            }
        }

        /// <summary>
        /// Created once in frmMain_Load with a 1000 ms interval, so each tick adds one second to
        /// iTime. Elapsed fires on a thread-pool thread, which is why the handler reaches controls
        /// only through Invoke.
        /// </summary>
        private static System.Timers.Timer timer1 = null;
        /// <summary>
        /// Seconds since the last reset. It goes back to 0 when it reaches SysVar.FDownFileTime, so
        /// every modulo check below starts its phase over at that point.
        /// </summary>
        int iTime = 0;
        /// <summary>
        /// Every interval used with % here must be non-zero, or the tick throws
        /// DivideByZeroException. Example with FDownBaseTime 60 and FDownFileTime 3600: tick 3600
        /// first starts the sync check (3600 % 60 == 0), then the download check resets iTime to 0.
        /// The goods-image check that follows then sees 0 % FGoodsImgTime == 0, so it fires on that
        /// same tick.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.iTime = this.iTime + 1;

            if (this.iTime % SysVar.FCheckVelleRa == 0)
            {
                // When no VelleRa process is running, the console shuts itself down. Enabling
                // tsm_star and setting bAllowClose first is what lets frmMain_FormClosing allow the
                // close instead of cancelling it.
                if (System.Diagnostics.Process.GetProcessesByName("VelleRa").Length == 0)
                {
                    this.Invoke(new Action(() =>
                    {
                        this.tsm_star.Enabled = true;
                        bAllowClose = true;
                        this.Close();
                    }));
                }
            }

            if (this.iTime % SysVar.FDownBaseTime == 0)
            {
                // The flag is set here, before the thread starts, so later ticks skip this job.
                // The job only starts again once something clears SysVar.SynDataFlag.
                if (!SysVar.SynDataFlag)
                {
                    SysVar.SynDataFlag = true;
                    PosDataExchange de = new PosDataExchange();
                    System.Threading.Thread thread = new Thread(de.A_SynData);
                    thread.Start();
                }
            }

            if (this.iTime % SysVar.FUpPosDataTime == 0)
            {
                // Shares FUpPosData with setPosDataBill, so the timed upload and the bill upload
                // that a message triggers never start while the other's flag is set.
                if (!SysVar.FUpPosData)
                {
                    SysVar.FUpPosData = true;
                    PosDataExchange de = new PosDataExchange();
                    System.Threading.Thread thread = new Thread(de.A_UpLoadData);
                    thread.Start();
                }
            }

            if (this.iTime % SysVar.FUpDepositTime == 0)
            {
                if (!SysVar.UpLoadDepositeFlag)
                {
                    SysVar.UpLoadDepositeFlag = true;
                    PosDataExchange de = new PosDataExchange();
                    System.Threading.Thread thread = new Thread(de.A_UpLoadDeposite);
                    thread.Start();
                }
            }

            // Uses >= rather than a modulo, so the download fires even if iTime has moved past
            // FDownFileTime. Passing true asks DownFile to check the version.
            if (this.iTime >= SysVar.FDownFileTime)
            {
                this.DataExc_SetLog(System.DateTime.Now.ToString() + "  下载文件, iTime:" + this.iTime + "秒\r\n");
                this.iTime = 0;
                setDownFileFlag(true);
            }

            // Runs only while SysVar.FSynGoodsImgFlag is positive, and FSynGoodsImgState keeps
            // overlapping image syncs from starting.
            if (this.iTime % SysVar.FGoodsImgTime == 0 && SysVar.FSynGoodsImgFlag > 0)
            {
                if (!SysVar.FSynGoodsImgState)
                {
                    SysVar.FSynGoodsImgState = true;
                    PosDataExchange de = new PosDataExchange();
                    System.Threading.Thread thread = new Thread(de.A_SynGoodsImg);
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Starts A_UpLoadDataBill on a new thread. The guard uses the same FUpPosData flag as the
        /// timed upload, so nothing happens while either upload holds the flag.
        /// </summary>
        void setPosDataBill()
        {
            if (!SysVar.FUpPosData)
            {
                this.DataExc_SetLog(System.DateTime.Now.ToString() + "  收银端启动上传零售单据数据\r\n");
                SysVar.FUpPosData = true;
                PosDataExchange de = new PosDataExchange();
                System.Threading.Thread thread = new Thread(de.A_UpLoadDataBill);
                thread.Start();
            }
        }

        /// <summary>
        /// CheckVersion is passed to DownFile: the timer passes true and the download menu item
        /// passes false. If DownFileFlag is already set, the call does nothing. The callbacks wired
        /// here marshal to the UI thread themselves, so DownLoad may raise them from its worker
        /// thread.
        /// </summary>
        void setDownFileFlag(bool CheckVersion)
        {
            //下载升级包文件
            if (!SysVar.DownFileFlag)
            {
                SysVar.DownFileFlag = true;
                DownFile df = new DownFile();
                df.CheckVersion = CheckVersion;
                df.setBarprogress += new DownFile.SetBarProgress(Downfile_setBarprogress);
                df.initalProgressbar += new DownFile.InitalBar(Downfile_initalProgressbar);
                df.SetLog += new DownFile.setLog(DataExc_SetLog);
                System.Threading.Thread thread = new Thread(df.DownLoad);
                thread.Start();
            }
        }

        /// <summary>
        /// Maps downloaded bytes onto the bar and the label. With a total of 10000,
        /// Downfile_initalProgressbar sets Maximum to 11024, and a size of 5512 shows "50.00%". Any
        /// size above Maximum clamps the bar to full and shows 100%.
        /// </summary>
        void Downfile_setBarprogress(long size)
        {
            this.progressBar1.Invoke(new Action(() =>
            {
                if (size <= this.progressBar1.Maximum)
                {
                    this.progressBar1.Value = (int)size;
                    // The decimal copies keep the division from being integer division, which
                    // would print 0% until the download finished.
                    decimal curValue = this.progressBar1.Value;
                    decimal maxValue = this.progressBar1.Maximum;
                    this.lbl_msg.Text = "当前下载进度:" + (curValue / maxValue).ToString("p");
                }
                else
                {
                    this.lbl_msg.Text = "当前下载进度:100%";
                    this.progressBar1.Value = this.progressBar1.Maximum;
                }
            }));
        }

        void Downfile_initalProgressbar(long size)
        {
            this.progressBar1.Invoke(new Action(() =>
            {
                // Adds 1024 of headroom above the reported total. Value is reset so a previous
                // download's position cannot exceed the new range.
                this.progressBar1.Maximum = (int)size + 1024;
                this.progressBar1.Value = 0;
            }));
        }


        private void frmMain_Shown(object sender, EventArgs e)
        {
            // Hides the form as soon as it is first shown, so the console lives in the tray until
            // a message, the tray icon or a key brings it back.
            this.Hide();
            string defaultName = "VelleRa20";
            IniFiles iniFiles = new IniFiles(Application.StartupPath + @"\set.ini");
            updateUrl = httpDown.ReadIniData("FilesUpdate", "https", Application.StartupPath + @"\set.ini");
            softName = httpDown.ReadIniData("FilesUpdate", "name", Application.StartupPath + @"\set.ini");
            // Writes defaults only for keys that are missing or empty. updateUrl and softName keep
            // the empty values they were read with until the next start.
            if(string.IsNullOrEmpty(updateUrl))
            {
                iniFiles.IniWritevalue("FilesUpdate", "https", "http://203.0.113.10:3001");
            }
            if (string.IsNullOrEmpty(softName))
            {
                iniFiles.IniWritevalue("FilesUpdate", "name", defaultName);
            }

            SysGoodsService.SetGoodsLocaleImg();

            // Resets the close gate so that a normal window close after startup only hides the
            // form.
            bAllowClose = false;

            if (bAutoStar)
            {
                this.tsm_star_Click(null, null);
            }

        }

        //写入日志
        public void WriteTxtLog(string input)
        {
            // Writes under the current directory, not the startup path. The file name is the time
            // to the second, so dumps in the same second append to one file. Every I/O error is
            // swallowed.
            try
            {
                //此处为工作目录  
                string sLogDir = System.IO.Directory.GetCurrentDirectory() + "\\Log";
                if (!System.IO.Directory.Exists(sLogDir))
                {
                    System.IO.Directory.CreateDirectory(sLogDir);
                }

                //文件路径  
                String FileName = sLogDir + "\\" + System.DateTime.Now.ToString("yyyyMMdd_hhmmss") + ".txt";
                //创建文件  


                using (StreamWriter sw = File.AppendText(FileName))

                {
                    //写入日志  
                    sw.Write(input);
                }
            }
            catch (Exception e)
            {

                return;
            }
        }

        void addMsg(string title,string msg)
        {
            // Runs on the UI thread through Invoke, so any thread may call it. Once the box holds
            // more than 9000 characters, its text is written to a log file and the box is cleared
            // before the new line is added.
            richTextBox1.Invoke(new MethodInvoker(() =>
            {
                if (richTextBox1.Text.Length > 9000)
                {
                    WriteTxtLog(richTextBox1.Text);
                    richTextBox1.Text = "";
                }
                this.richTextBox1.Text = richTextBox1.Text +(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss")) + "/" + title + ": " + msg + "\r\n";
            }));
        }

        /// <summary>
        /// Wraps text in brackets when they are missing, checking each end separately: "{a:1}"
        /// becomes "[{a:1}]" and "[x" becomes "[x]". An empty string makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string GetValidJson(string json)
        {
            string validJson = "";
            if (json.Substring(0, 1) != "[")
                validJson = "[" + json;
            else
                validJson = json;
            if (json.Substring(json.Length - 1, 1) != "]")
                validJson = validJson + "]";
            return validJson;
        }

        private void btExit_Click(object sender, EventArgs e)
        {
            // While the stop item is enabled, the exit items only hide the window. Once the user
            // has stopped the timer, they go through tsExit_Click and really close.
            if (this.tsm_stop.Enabled)
            {
                this.Hide();
                TopMost = false;
            }
            else
            {
                tsExit_Click(null, null);
            }
        }

        /// <summary>
        /// This is the shared exchange object whose progress and log events are wired in
        /// frmMain_Load. startDataExchange and tsm_UpGoodsImg_Click use it. The timer creates a
        /// fresh PosDataExchange for each job, and those instances have no events wired.
        /// </summary>
        PosDataExchange dataExc = new PosDataExchange();
        /// <summary>
        /// Runs on the worker thread that tsm_star_Click starts. The jobs run one after another on
        /// this thread, and any job whose busy flag shows a timed copy is running is skipped. This
        /// method does not set those flags itself. An exception in one job skips the rest, but the
        /// finally block still resets the label, the timer and the bar.
        /// </summary>
        void startDataExchange()
        {
            try
            {
                this.lbl_msg.Invoke(new Action(() =>
                {
                    this.lbl_msg.Text = "正在同步数据，请稍候......";
                }));
                if (!SysVar.SynDataFlag) dataExc.A_SynData();
                if (!SysVar.FUpPosData) dataExc.A_UpLoadData();
                if (!SysVar.UpLoadDepositeFlag) dataExc.A_UpLoadDeposite();
                if(SysVar.FSynGoodsImgFlag > 0) dataExc.A_SynGoodsImg();



            }
            catch (Exception ex)
            {
                DataExc_SetLog(DateTime.Now.ToString() + " 下载出错：" + ex.Message);
            }
            finally
            {
                this.lbl_msg.Invoke(new Action(() =>
                {
                    this.lbl_msg.Text = "同步数据完成，等待操作中....";
                }));
                // The timed jobs go on only while the stop item is live, i.e. unless the user
                // stopped them while this sync ran.
                if (this.tsm_stop.Enabled)
                {
                    timer1.Enabled = true;
                    timer1.Start();
                }
                this.progressBar1.Invoke(new Action(() =>
                {
                    this.progressBar1.Value = 0;
                }));
            }
        }

        public void DataExc_SetLog(string msg)
        {
            // Safe to call from any thread, because Invoke runs the update on the UI thread and
            // blocks until it is done. AppendText keeps earlier lines. Setting HideSelection to
            // false keeps the selection shown while the box lacks focus.
            this.richTextBox1.Invoke(new Action(() =>
            {
                this.richTextBox1.AppendText(msg);
                this.richTextBox1.HideSelection = false;
            }));
        }

        void DataExc_ClearProgress()
        {
            // The progress callbacks from dataExc all run through Invoke. ProgressBar throws
            // ArgumentOutOfRangeException if Value falls outside Minimum..Maximum, so the job has
            // to raise SetProgressMax before SetProgress.
            this.progressBar1.Invoke(new Action(() =>
            {
                this.progressBar1.Value = 0;
            }));
        }

        void DataExc_SetProgressMax(int MaxValue)
        {
            this.progressBar1.Invoke(new Action(() =>
            {
                this.progressBar1.Maximum = MaxValue;
            }));
        }

        void DataExc_SetProgress(int value)
        {
            this.progressBar1.Invoke(new Action(() =>
            {
                this.progressBar1.Value = value;
            }));
        }

        /// <summary>
        /// A close goes through only when tsm_star is enabled and bAllowClose is set. tsExit_Click and
        /// the VelleRa check set both. Every other close is turned into hide-to-tray.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The two checks combine. If tsExit_Click runs while a sync has the start item
            // disabled, the close is cancelled but the window stays visible, because the second
            // branch does not run.
            if (!this.tsm_star.Enabled)
            {
                e.Cancel = true;
            }
            if (!bAllowClose)
            {
                e.Cancel = true;
                TopMost = false;
                this.Hide();
            }
        }

        /// <summary>
        /// Compares log file names as numbers. A name in yyyyMMdd_hhmmss form becomes the 15-digit
        /// yyyyMMdd0hhmmss, and the cutoff is built the same way from the time 30 days ago. A file
        /// at or below the cutoff is deleted. If the Log folder is missing, GetFiles throws and the
        /// method returns quietly.
        /// </summary>
        void DeleteLogFileSet()
        {
            try
            {
                String path = System.IO.Directory.GetCurrentDirectory() + "\\Log";
                string[] files = System.IO.Directory.GetFiles(path, "*.txt");

                String sDate;
                sDate = System.DateTime.Now.AddDays(-30).ToString("yyyyMMdd_hhmmss");
                foreach (string file in files)
                {
                    string sFileName = System.IO.Path.GetFileNameWithoutExtension(file);
                    if (this.GetFileNumber(sFileName) <= CommonFun.ConvertToDecimal(sDate.Replace('_', '0')))
                    {
                        this.DeleteLogFileExe(file);
                    }
                }
            }
            catch (Exception e)
            {
                return;
            }
        }

        /// <summary>
        /// Any name for which the conversion throws counts as 0, which is below every cutoff, so
        /// DeleteLogFileSet deletes that file.
        /// </summary>
        private decimal GetFileNumber(string sFileName)
        {
            try
            {
                return CommonFun.ConvertToDecimal(sFileName.Replace('_', '0'));
            }
            catch
            {
                return 0;
            }
        }

        private void DeleteLogFileExe(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    FileInfo fileInfo = new FileInfo(filename);
                    // Resets the attributes first, because File.Delete refuses read-only files.
                    // Any failure is swallowed, and the file is tried again on the next start.
                    fileInfo.Attributes = FileAttributes.Normal;
                    File.Delete(filename);
                }
            }
            catch (Exception e)
            {
                return;
            }
        }

        void ClearLogData()
        {
            try
            {
                // Deletes web-service log rows more than five days old. The comparison is between
                // strings, so it holds only while FDateTime is stored in a yyyy-MM-dd form that
                // sorts lexically. Errors are ignored.
                string sql = "Delete from t_WebServiceLog where FDateTime < '{0}'";
                DateTime dt;
                dt = System.DateTime.Now.AddDays(-5);
                sql = string.Format(sql, dt.ToString("yyyy-MM-dd"));
                DataHelperLocal.ExecuteSQL(sql);
            }
            catch { }
        }

        /// <summary>
        /// Starts the native service, then asks /config for its settings. A body that parses as
        /// JSON counts as connected, but the parsed object is not read. Any failure, including a
        /// missing DLL or a refused connection, is logged, and label4 keeps its old text.
        /// </summary>
        void Czl_SetStart()
        {
            string result = "";
            try
            {
                start_service(@"c:\", "Unknown");
                WebRequest wReq = WebRequest.Create(url + "/config");
                wReq.Method = "GET";

                HttpWebResponse wResp = (HttpWebResponse)wReq.GetResponse();
                using (StreamReader reader = new StreamReader(wResp.GetResponseStream()))
                {
                    result = reader.ReadToEnd();
                }

                //将字符串解析为Json数据  
                JObject jsonObject = JObject.Parse(result);
                label4.Text = "已连接";
                DataExc_SetLog(DateTime.Now.ToString() + "  开始启动AI智能识别系统成功。\r\n");
            }
            catch (System.Exception ex)
            {
                DataExc_SetLog(DateTime.Now.ToString() + " 错误号：Czl_SetStart" + ex.Message + " 。\r\n");
                return;
            }
        }

        public void Czl_GetRegister()
        {
            try
            {
                WebRequest wReq = WebRequest.Create(url + "/register");
                wReq.Method = "GET";

                HttpWebResponse wResp = (HttpWebResponse)wReq.GetResponse();
                string result;
                using (StreamReader reader = new StreamReader(wResp.GetResponseStream()))
                {
                    result = reader.ReadToEnd();
                }

                //将字符串解析为Json数据  
                JObject jsonObject = JObject.Parse(result);
                // GetValue returns null when deviceId is absent, and .Type then throws
                // NullReferenceException. The catch below logs that, and label8 stays unchanged
                // rather than showing 激活失败.
                if (jsonObject.GetValue("deviceId").Type == JTokenType.String)
                {
                    label8.Text = "已激活";
                    DataExc_SetLog(DateTime.Now.ToString() + "  获取AI智能识别系统激活状态成功。\r\n");
                }
                else
                {
                    label8.Text = "激活失败";
                }
            }
            catch (System.Exception ex)
            {
                DataExc_SetLog(DateTime.Now.ToString() + " 错误号：register" + ex.Message + " 。\r\n");
            }
        }

        public void Czl_GetCameraImg()
        {
            Image image;
            try
            {
                WebRequest wReq = WebRequest.Create(url + "/camera-images");
                wReq.Method = "GET";
                HttpWebResponse wResp = (HttpWebResponse)wReq.GetResponse();
                Stream s = wResp.GetResponseStream();
                // Decodes the response body as an image and shows it in picGoods. On any failure
                // the previous image stays and only the log line records the error.
                image = Image.FromStream(s);
                picGoods.Image = image;
                GC.Collect();
                DataExc_SetLog(DateTime.Now.ToString() + "  获取AI智能识别系统摄像头状态成功。\r\n");
            }
            catch (System.Exception ex)
            {
                DataExc_SetLog(DateTime.Now.ToString() + " 错误号：CameraImg" + ex.Message + " 。\r\n");
            }
        }

        /// <summary>
        /// The DLL is found through the normal Windows loader search when start_service is first
        /// called. If it cannot be found, that call throws DllNotFoundException, which Czl_SetStart
        /// catches and logs.
        /// </summary>
        const string DllFilePath = "craft_cata.dll";
        [DllImport(DllFilePath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        static extern int start_service(string assets_root, string version);
        [DllImport(DllFilePath, CharSet = CharSet.Auto)]
        static extern int product_import(bool clear, byte[] data);
        [DllImport(DllFilePath)]
        internal static extern int feedback(byte[] sku, byte[] name, bool backpropagation);

        void AI_Start()
        {
            // Only AI type 2 uses the AI status group. Any other type hides the group and shrinks
            // the bottom panel to 60 pixels, leaving the message label and the progress bar.
            if (SysVar.mFAI_Type != 2)
            {
                this.pnl_status.Height = 60;
                this.grp_ai.Visible = false;
            }
            else
            {
                // Called from frmMain_Load and ShowFormHandle, both on the UI thread. The sleeps
                // give the service time between start, registration and camera queries, so the
                // window freezes for about 8 seconds, or 13 once the shortcut is set.
                DataExc_SetLog(DateTime.Now.ToString() + "  开始启动AI智能识别系统。\r\n");
                this.pnl_status.Height = 120;
                this.grp_ai.Visible = true;
                Czl_SetStart();
                Thread.Sleep(5000);
                Czl_GetRegister();
                Thread.Sleep(3000);
                Czl_GetCameraImg();

                AutoStartHelper asHlp = new AutoStartHelper();
                if (asHlp.SetAutoStartShortCut())
                {
                    this.tsm_AutoRun.Checked = true;
                    Thread.Sleep(5000);
                }
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            SysAutoUpdate sau = new SysAutoUpdate();
            // The database upgrade runs first, so the parameters and the log cleanup below read an
            // upgraded schema.
            sau.DataBaseUpgrade();

            SysClass.GetSysPara(this);
            SysWcfService.GetWSStatus();
            // timer1 is static and created only once, so a second frmMain would reuse it with its
            // handler bound to the first form. The timer starts ticking here, but tsm_star_Click
            // from frmMain_Shown stops it again until the first full sync ends.
            if (timer1 == null)
            {
                timer1 = new System.Timers.Timer();
                timer1.Interval = 1000;
                timer1.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
                timer1.Enabled = true;
            }

            ClearLogData();

            // The events are wired before any sync can start, because startDataExchange only runs
            // after frmMain_Shown.
            dataExc.SetProgress += new PosDataExchange.setProgress(DataExc_SetProgress);
            dataExc.SetProgressMax += new PosDataExchange.setProgressMax(DataExc_SetProgressMax);
            dataExc.ClearProgress += new PosDataExchange.clearProgress(DataExc_ClearProgress);
            dataExc.SetLog += new PosDataExchange.setLog(DataExc_SetLog);

            DeleteLogFileSet();
            DataExc_SetLog(DateTime.Now.ToString() + "  开始启动数据控制台。\r\n");
            AI_Start();
            SysGoodsService.SetCompressGoodsImg();
            string LocaleImgPath = Application.StartupPath + "\\LocaleImg";
            if (System.IO.Directory.Exists(LocaleImgPath))
            {
                // The dialog is never shown. It only carries the path used by GetFiles, which
                // lists the *.jpg files into SysVar.files_LocaleImgs before SetCompressLocaleImg.
                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                folderDialog.SelectedPath = LocaleImgPath;
                SysVar.files_LocaleImgs = System.IO.Directory.GetFiles(folderDialog.SelectedPath, "*.jpg");
                SysGoodsService.SetCompressLocaleImg();
            }
        }

        /// <summary>
        /// Returns "" for null, DBNull or a conversion that throws, and otherwise Convert.ToString
        /// of the value.
        /// </summary>
        public static string ConvertToString(object obj)
        {
            try
            {
                if (obj == null)
                {
                    return "";
                }
                if (Convert.IsDBNull(obj))
                {
                    return "";
                }
                return Convert.ToString(obj);
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        private void tsExit_Click(object sender, EventArgs e)
        {
            // Opens the close gate, but frmMain_FormClosing still cancels the close while the
            // start item is disabled.
            bAllowClose = true;
            this.Close();
        }

        private void tsUp_Click(object sender, EventArgs e)
        {
            this.Show();
        }

        private void btn_GetToken_Click(object sender, EventArgs e)
        {
            addMsg("btn_GetToken_Click", "");
        }

        private void btn_SendUp_Click(object sender, EventArgs e)
        {
            addMsg("btn_SendUp_Click", "开始提交订单状态");
            addMsg("btn_SendUp_Click", "结束提交订单状态");
        }

        private void frmMain_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyValue is an integer key code compared as text. Only the code 2021 shows the form
            // and starts a full sync.
            if (Convert.ToString(e.KeyValue) == "2021")
            {
                this.Show();
                addMsg("开始同步",Convert.ToString(e.KeyValue));
                this.tsm_star_Click(null, null);
            }
        }

        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            this.Show();
        }

        private void tsm_downfile_Click(object sender, EventArgs e)
        {
            // Clears the log and requests a download without the version check. The one-second UI
            // timer then polls progress. It starts even when a download is already running and
            // setDownFileFlag did nothing.
            this.tsm_clearmsg_Click(null, null);
            setDownFileFlag(false);
            try
            {
                this.timer_checkfiles.Enabled = true;
                this.timer_checkfiles.Start();
            }
            catch
            {
            }
        }

        private void tsm_hosturl_Click(object sender, EventArgs e)
        {
            this.tsm_clearmsg_Click(null, null);
            // Refreshes the SysVar server addresses before printing them. The image server and the
            // merchant type are read straight from local tables, and each is printed only when its
            // table has a row.
            SysClass.GetSysUrl();
            addMsg("主服务器地址", SysVar.YunWebServiceUrl);
            addMsg("会员服务器地址", SysVar.MemberServiceUrl);
            string sql = "Select * from t_SystemUrl where FDataType = 7";
            DataTable dt = DataHelperLocal.GetDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                addMsg("图片服务器地址", CommonFun.ConvertToString(dt.Rows[0]["FUrl"]));
            }

            sql = "Select * from Storage";
            dt = DataHelperLocal.GetDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                // Only the text "1" in the first Storage row counts as a third-party store. Any
                // other value, including an empty one, prints 不接入.
                if(dt.Rows[0]["FMallShopID"].ToString() == "1")
                addMsg("接入商户类型：接入第三方电商", CommonFun.ConvertToString(dt.Rows[0]["FMallShopID"]));
                else
                    addMsg("接入商户类型：不接入", CommonFun.ConvertToString(dt.Rows[0]["FMallShopID"]));
            }
        }

        private void tsm_clearmsg_Click(object sender, EventArgs e)
        {
            // Clearing through Invoke lets this run from any thread. When called on the UI thread,
            // the update runs inline.
            this.richTextBox1.Invoke(new Action(() =>
            {
                this.richTextBox1.Text = "";
            }));
        }

        private void tsm_stop_Click(object sender, EventArgs e)
        {

            // Stops only future ticks. Threads that are already running carry on, and
            // startDataExchange sees the stop item disabled and does not restart the timer.
            timer1.Stop();
            timer1.Enabled = false;
            this.tsm_star.Enabled = true;
            this.tsm_stop.Enabled = false;
            this.progressBar1.Invoke(new Action(() =>
            {
                this.progressBar1.Value = 0;
            }));
           
        }

        //上传次卡记录进账单
        Boolean B_UpDepositeOrderData()
        {
            // Fetches bill numbers from the remote t_MemberDeposit table and marks each matching
            // local VIP_SpareJe row with FSourceInterID 1, all in one transaction. If any update
            // fails, every mark is rolled back, but the method still goes on to the upload.
            try
            {
                string sql = "Select FBillNo From t_MemberDeposit where FCorpID = 4825";
                DataTable dt = SysWcfService.GetPosDataTableBySql(sql);

                SQLiteConnection SQLCon = new SQLiteConnection(SysVar.sLocalCon);
                SQLCon.Open();
                SQLiteTransaction SQLTran = SQLCon.BeginTransaction();
                try
                {
                    sql = "Update VIP_SpareJe Set FSourceInterID = 1 where FBillNo = @FPosOrderNo";
                    string strSQL = "";
                    Hashtable ht = new Hashtable();
                    foreach (DataRow dr in dt.Rows)
                    {
                        ht.Clear();
                        ht.Add("FPosOrderNo", CommonFun.ConvertToString(dr["FBillNo"]));
                        strSQL = DataHelperLocal.GetSelectParaSQL(sql, ht);
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = SQLCon;
                        cmd.Transaction = SQLTran;
                        cmd.CommandText = strSQL;
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                    }

                    SQLTran.Commit();
                }
                catch
                {
                    SQLTran.Rollback();
                }
                finally
                {
                    SQLCon.Close();
                    SQLCon = null;
                }

                // Selects the rows still unmarked whose status is 82 or 92 and whose date falls in
                // a fixed window, and maps them to deposit-order columns. Single quotes in the app
                // ID are doubled so it cannot end the SQL string literal.
                sql = string.Format(@"select a.FEntryID, a.FBillNo as FPosOrderNo, 4825 as FCorpID, a.FStockID, 7975 as FUserID, mVIPID as FMemberID, a.FPayTypeID as FPayItemID, 0 as FTimeID, 
                        0 as FGoodID, mActualAmount as FAmount, mVIPSpareJe as FGiveAmt, 0 as FQty, 0 as FGiveQty, mSpace as FRemark, mDataType as FDataType, 0 as FEmplID, 
                        1350430 as FClassID, 0 as FObjectID, 
                        0 as FIsReturn, 0 as FBillOrderID, 1 as FStatus, mDate as FCreateTime, 0 as FCurrentStateID, 0 as KInterID, 0 as FUploadFlag, 0 as FStEntryID, 
                        0 as FDetailID, FBillOrderID as FBillID,'{0}' as FSystemAppID,0 as FPayID from VIP_SpareJe a 
                        where (FStatus = 82 or FStatus = 92) and mDate > '2022-11-15' and mDate < '2022-12-02' and FSourceInterID = 0", ConvertToString(SysVar.sSystemAppID).Replace("'", "''"));

                DataSet DS = DataHelperLocal.GetDataSet(sql);
                // Returns true both when nothing is left to send and when the service answers 1.
                // Any other answer, or any exception, returns false.
                if (DS.Tables[0].Rows.Count == 0) return true;
                YunWebService.POSWebServiceEx posWS = new YunWebService.POSWebServiceEx();
                posWS.Url = SysVar.MemberServiceUrl;
                int iRet2 = posWS.SetBatchDepositeOrder(UnZipClass.ConvertDataSetToZipBuffer(DS), SysVar.sSystemSign);
                if (iRet2 == 1) return true;
                else return false;
            }
            catch (System.Exception exc)
            {
                return false;
            }
        }

        //上传次卡结账信息
        Boolean B_UpDepositeCheck()
        {
            // Runs the same marking step as B_UpDepositeOrderData but uploads nothing. It returns
            // false on every path.
            try
            {
                string sql = "Select FBillNo From t_MemberDeposit where FCorpID = 4825";
                DataTable dt = SysWcfService.GetPosDataTableBySql(sql);

                SQLiteConnection SQLCon = new SQLiteConnection(SysVar.sLocalCon);
                SQLCon.Open();
                SQLiteTransaction SQLTran = SQLCon.BeginTransaction();
                try
                {
                    sql = "Update VIP_SpareJe Set FSourceInterID = 1 where FBillNo = @FPosOrderNo";
                    string strSQL = "";
                    Hashtable ht = new Hashtable();
                    foreach (DataRow dr in dt.Rows)
                    {
                        ht.Clear();
                        ht.Add("FPosOrderNo", CommonFun.ConvertToString(dr["FBillNo"]));
                        strSQL = DataHelperLocal.GetSelectParaSQL(sql, ht);
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = SQLCon;
                        cmd.Transaction = SQLTran;
                        cmd.CommandText = strSQL;
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                    }

                    SQLTran.Commit();
                }
                catch
                {
                    SQLTran.Rollback();
                }
                finally
                {
                    SQLCon.Close();
                    SQLCon = null;
                }
            }
            catch (System.Exception exc){}

            return false;
        }

        public void SetGoodsLastTime()
        {
            try
            {
                // Records the current maximum item id and modify time of ProductK in exchange row
                // 1, and those of ProductLb in row 2. IFNULL turns an empty table into 0, and any
                // SQL error is ignored.
                string sql = " update t_DataExchange set  FLastID = (select IFNULL(Max(FItemID),0) as FItemID from ProductK) where FItemID = 1;" +
                            " update t_DataExchange set  FLastTime = (select IFNULL(Max(FModifyTime),0) as FLastTime from ProductK) where FItemID = 1;" +
                            " update t_DataExchange set  FLastID = (select IFNULL(Max(LB_ID),0) as FItemID from ProductLb) where FItemID = 2;" +
                            " update t_DataExchange set  FLastTime = (select IFNULL(Max(FModifyTime),0) as FLastTime from ProductLb) where FItemID = 2;" +
                            " ";
                DataHelperLocal.ExecuteSQL(sql);
            }
            catch { }


        }

        private void tsm_star_Click(object sender, EventArgs e)
        {
            // The timer is stopped so timed jobs cannot overlap the full sync. startDataExchange
            // restarts it when it finishes, unless 停止 was clicked meanwhile.
            this.tsm_star.Enabled = false;
            this.tsm_stop.Enabled = true;
            timer1.Stop();
            timer1.Enabled = false;
            DataExc_SetLog(DateTime.Now.ToString() + "  开始启动定时下载任务。\r\n");
            SetGoodsLastTime();
            // The worker is a default foreground thread, so the process stays alive until the sync
            // finishes, even after the form closes.
            Thread thread = new Thread(startDataExchange);
            thread.Start();

        }

        private void tsm_checktotal_Click(object sender, EventArgs e)
        {
            // Runs entirely on the UI thread. For each local row with a parent entry, it fetches
            // the parent over the POS service and copies the parent's FDetailID onto the child. An
            // empty result sets Maximum to 0 and skips the loop.
            string sql = "select * from t_MemberTimeTotal where FHeaQ_EntryID > 0";
            DataTable dt = DataHelperLocal.GetDataTable(sql);
            this.progressBar1.Maximum = dt.Rows.Count;
            this.progressBar1.Value = 0;
            foreach(DataRow dr in dt.Rows)
            {
                // Refresh repaints the bar, because the loop blocks the message pump until it
                // ends.
                this.progressBar1.Value = this.progressBar1.Value + 1;
                this.Refresh();
                sql = string.Format("Select * from t_MemberTimeTotal where FEntryID = {0}",
                                CommonFun.ConvertToInt64(dr["FHeaQ_EntryID"]));
                DataTable dtFather = SysWcfService.GetPosDataTableBySql(sql);
                if (dtFather.Rows.Count > 0)
                {
                    DataRow father = dtFather.Rows[0];
                    sql = string.Format("update t_MemberTimeTotal set FDetailID = {0} where FEntryID = {1}",
                                    CommonFun.ConvertToInt64(father["FDetailID"]),
                                    CommonFun.ConvertToInt64(dr["FEntryID"]));

                    DataHelperLocal.ExecuteSQL(sql);
                }

            }
            MessageBox.Show("检验完成。");
        }

        private void tsm_ClearGoodsImg_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定要清空图片下载记录?", "请问：", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // Resets both watermark columns of exchange row 18 to 0. Restarting goes through
                // stop and then start, which also stops the timer before the new full sync.
                string sql = "update t_DataExchange set FLastID = 0,FLastTime = 0 where FItemID = 18";
                DataHelperLocal.ExecuteSQL(sql);
                if (MessageBox.Show("清空图片下载记录完成，要开始同步数据吗？", "请问：", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    this.tsm_stop_Click(null, null);
                    this.tsm_star_Click(null, null);
                }
            }
        }

        private void tsm_AutoRun_Click(object sender, EventArgs e)
        {

            AutoStartHelper asHlp = new AutoStartHelper();
            asHlp.SetAutoStartShortCut();

        }

        private void btnBigPre_Click(object sender, EventArgs e)
        {
            // Each click toggles the preview and fetches a new camera frame, even when the click
            // hides the preview.
            picGoods.Visible = !picGoods.Visible;
            Czl_GetCameraImg();
        }

        private void tsm_weldator_Click(object sender, EventArgs e)
        {
            // Points the rows with FDataType 2 and 8 at one server pair, then prints the addresses
            // again through tsm_hosturl_Click. The menu items for this and the three similar
            // handlers stay hidden until lbl_msg_Click shows them.
            string sql = "update t_SystemUrl set FUrl = 'http://erp.retailcloud-a.example/' where FDataType = 2";
            DataHelperLocal.ExecuteSQL(sql);
            sql = "update t_SystemUrl set FUrl = 'http://member.retailcloud-a.example/interfaces/POSWebServiceVip.asmx' where FDataType = 8";
            DataHelperLocal.ExecuteSQL(sql);
            this.tsm_clearmsg_Click(null, null);
            this.tsm_hosturl_Click(null, null);
            return;
        }

        /// <summary>
        /// Copies one byte at a time until ReadByte returns -1. An empty stream gives an empty
        /// array, and the caller still owns the stream.
        /// </summary>
        public static byte[] ConvertStreamToByteBuffer(Stream stream)
        {
            int iByte;
            MemoryStream memStream = new MemoryStream();
            while ((iByte = stream.ReadByte()) != -1)
            {
                memStream.WriteByte((byte)iByte);
            }
            return memStream.ToArray();
        }

        /// <summary>
        /// Sends the file bytes with JSON metadata (file name, corp id and a fixed goods id) to a
        /// local service endpoint. A missing or unreadable file sends an empty array.
        /// </summary>
        bool SetGoodsImgFileToHost(string sFile,string sFileName)
        {
            Hashtable ht = new Hashtable();
            ht["FileName"] = sFileName;
            ht["FCorpID"] = SysVar.iCorpID;
            ht["FGoodsID"] = 3319;
            string sJson = JSON.Encode(ht);
            byte[] bytes = GetGoodsImgFile(sFile);
            YunWebService.POSWebServiceEx posWS = new YunWebService.POSWebServiceEx();
            posWS.Url = "http://localhost:13065/Interfaces/POSWebServiceEx.asmx";
            return posWS.SetGoodsImgFile(bytes, sJson);
        }

        public byte[] GetGoodsImgFile(string uploadPath)
        {
            FileStream fs = null;
            // Returns an empty array when the file is missing or a read fails. The finally block
            // closes the stream on both the success and the failure path.
            if (File.Exists(uploadPath))
            {
                try
                {
                    fs = System.IO.File.OpenRead(uploadPath);//打开要上传的文件
                    return ConvertStreamToByteBuffer(fs);
                }
                catch
                {
                    return new byte[0];
                }
                finally
                {
                    if (fs != null) fs.Close();
                }
            }
            else
            {
                return new byte[0];
            }
        }

        private void tsmUploadGoodsImg_Click(object sender, EventArgs e)
        {
            string fileName = "E:\\\\04_YunShop_Demo\\\\VelleRa_bridge\\\\GoodsImg\\\\20230623171105_6807.jpg";
            SetGoodsImgFileToHost(fileName, "20230623171105_6807.jpg");
        }

        /// <summary>
        /// Same as tsm_weldator_Click, but writes the other server pair into the FDataType 2 and 8
        /// rows.
        /// </summary>
        private void tsmYun1_Click(object sender, EventArgs e)
        {
            string sql = "update t_SystemUrl set FUrl = 'http://ls.retailcloud-a.example/' where FDataType = 2";
            DataHelperLocal.ExecuteSQL(sql);
            sql = "update t_SystemUrl set FUrl = 'http://lsvip.retailcloud-a.example/interfaces/POSWebServiceVip.asmx' where FDataType = 8";
            DataHelperLocal.ExecuteSQL(sql);
            this.tsm_clearmsg_Click(null, null);
            this.tsm_hosturl_Click(null, null);
            return;
        }

        private void tsm_brige_Click(object sender, EventArgs e)
        {
            return;
        }

        private void lbl_msg_Click(object sender, EventArgs e)
        {
            // Reveals the four hidden server-switch items. They stay visible until the form is
            // recreated.
            this.erp_galnobex.Visible = true;
            this.ls_galnobex.Visible = true;
            this.ls_quatatia.Visible = true;
            this.erpQuatatia.Visible = true;
        }

        private void timer_checkfiles_Tick(object sender, EventArgs e)
        {
            // Polled every second on the UI thread. Once the count of downloaded files reaches the
            // expected count, the timer stops before the dialog opens, so a slow answer cannot
            // open a second dialog. With an expected count of 0, the first tick finishes at once.
            if (SysVar.DownFileYes >= SysVar.DownFileCount)
            {
                this.timer_checkfiles.Stop();
                addMsg("已下载完成。下载文件数：", SysVar.DownFileYes.ToString());
                if (MessageBox.Show("已下载完成，确认升级吗？", "请问：", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                }
            }
        }

        private void yun1galnobex_Click(object sender, EventArgs e)
        {
            // Same pattern as tsm_weldator_Click, with a further server pair for the FDataType 2
            // and 8 rows.
            string sql = "update t_SystemUrl set FUrl = 'http://ls.retailcloud-b.example/' where FDataType = 2";
            DataHelperLocal.ExecuteSQL(sql);
            sql = "update t_SystemUrl set FUrl = 'http://lsvip.retailcloud-b.example/interfaces/POSWebServiceVip.asmx' where FDataType = 8";
            DataHelperLocal.ExecuteSQL(sql);
            this.tsm_clearmsg_Click(null, null);
            this.tsm_hosturl_Click(null, null);
            return;
        }

        private void tsm_UpGoodsImg_Click(object sender, EventArgs e)
        {
            // Runs the image sync synchronously on the UI thread through the shared dataExc.
            // Unlike the timer path, it does not check or set FSynGoodsImgState.
            if (SysVar.FSynGoodsImgFlag > 0) dataExc.A_SynGoodsImg();
        }

        private void setQuatatia_Click(object sender, EventArgs e)
        {
            // Same pattern as tsm_weldator_Click, with the last server pair for the FDataType 2
            // and 8 rows.
            string sql = "update t_SystemUrl set FUrl = 'http://erp.retailcloud-b.example/' where FDataType = 2";
            DataHelperLocal.ExecuteSQL(sql);
            sql = "update t_SystemUrl set FUrl = 'http://member.retailcloud-b.example/interfaces/POSWebServiceVip.asmx' where FDataType = 8";
            DataHelperLocal.ExecuteSQL(sql);
            this.tsm_clearmsg_Click(null, null);
            this.tsm_hosturl_Click(null, null);
            return;
        }

        private class MsgFilter : IMessageFilter
        {
            public delegate void setFormShow();
            public event setFormShow ShowFormHandle;

            public bool PreFilterMessage(ref Message msg)
            {
                // Returning true consumes one of the four handled messages, so no window procedure
                // sees it. Every other message returns false and is dispatched normally. msgID is
                // written before the event is raised, because ShowFormHandle reads it to pick a
                // branch.
                if (msg.Msg == 0x80F0 || msg.Msg == 0x80F1 || msg.Msg == 0x80F2 || msg.Msg == 0x80F3)
                {
                    frmMain.msgID = msg.Msg;
                    if (ShowFormHandle != null) ShowFormHandle();
                    return true;
                }
                return false;
            }
        }
    }
}
