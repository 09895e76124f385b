/*
 * Resizes product and store background images into 200x200 JPEG or PNG copies, and keeps the local
 * SQLite ProductK table in step with them and with product data from the server. Background
 * threads run the bulk passes: one reworks the store image list in SysVar.files_LocaleImgs in
 * place, and one builds missing files under GoodsImg\icons. SetGoodsLocaleImgExe pairs each
 * product that has no image with a store image file, using GetGoods_LocaleImg's name matching, and
 * writes the file name back in one transaction. SetPosBase_Goods upserts downloaded product rows
 * in one transaction, then optionally records the exchange position through SysDataService.
 */
using System;
using System.Data;
using System.Web;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Data.SQLite;

namespace NorlaDor
{
    class SysGoodsService
    {
        /// <summary> 
        /// Save Bitmap to a Jpeg file. 
        /// </summary> 
        /// <param name="bmp">Bitmap Object</param> 
        /// <param name="FileName">Jpeg File Name</param> 
        /// <param name="Qty">Quality of Jpeg</param> 
        public static bool SaveAsJPEG(Bitmap bmp, string FileName, int Qty)
        {
            try
            {
                EncoderParameter p;
                EncoderParameters ps;
                ps = new EncoderParameters(1);
                // The quality value is passed to GDI+ as a long; the JPEG encoder reads it on a 0
                // to 100 scale, and every caller in this class passes 100.
                p = new EncoderParameter(Encoder.Quality, (long)Qty);
                ps.Param[0] = p;
                // Any exception while building the parameters or saving is caught, so callers only
                // ever see true or false.
                bmp.Save(Path.GetFullPath(FileName), GetCodecInfo("image/jpeg"), ps);
                return true;
            }
            catch
            {
                // Failure is reported only by the return value; the exception itself is discarded.
                return false;
            }
        }
        /// <summary> 
        /// Save Bitmap as some image format. 
        /// </summary> 
        /// <param name="bmp">Bitmap Object</param> 
        /// <param name="FileName">File Name</param> 
        /// <param name="format">Image format</param> 
        public static bool SaveAsFormat(Bitmap bmp, ImageFormat format, string FileName, int Qty)
        {
            try
            {
                EncoderParameter p;
                EncoderParameters ps;
                ps = new EncoderParameters(1);
                p = new EncoderParameter(Encoder.Quality, (long)Qty);
                ps.Param[0] = p;
                bmp.Save(Path.GetFullPath(FileName), format);
                return true;
            }
            catch
            {
                // As with SaveAsJPEG, every exception becomes false.
                return false;
            }
        }
        public static ImageCodecInfo GetCodecInfo(string mimeType)
        {
            // Searches the installed GDI+ encoders in order and returns the first whose MIME type
            // matches exactly, including case, or null when none matches.
            ImageCodecInfo[] CodecInfo = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo ici in CodecInfo)
            {
                if (ici.MimeType == mimeType) return ici;
            }
            return null;
        }

        public static bool IsLargeImage(string sourcePath)
        {
            // Image.FromFile keeps the file locked until the image is disposed; the finally block
            // releases it so that CompressPicture can then move the file.
            Image oldImg = Image.FromFile(Path.GetFullPath(sourcePath));
            try
            {
                int iWidth = oldImg.Width;
                int iHeight = oldImg.Height;
                // The threshold is strict on either side: 401x100 counts as large, while 400x400
                // does not.
                if (iWidth > 400 || iHeight > 400)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                string sErr = ex.Message;
                return false;
            }
            finally
            {
                oldImg.Dispose();
                oldImg = null;
                GC.Collect();
            }
        }

        public static bool CompressPicture(string sourcePath)
        {
            // targetPath keeps the original path, and the resized result is always written there,
            // even after sourcePath is redirected to the moved copy.
            string targetPath = sourcePath;    //压缩后文件名
            if (IsLargeImage(sourcePath))
            {
                try
                {
                    // A large image is first moved into a Temp subfolder beside it, which frees
                    // the original path for the resized output and keeps the full-size file as a
                    // copy.
                    string newDirectory = Path.GetDirectoryName(sourcePath) + "\\Temp";
                    string toNewFileName = newDirectory + "\\" + Path.GetFileName(sourcePath);
                    string needReSizeImgName = targetPath;
                    if (Directory.Exists(newDirectory))
                    {
                        // File.Move fails when the destination exists, so any earlier copy with
                        // the same name is deleted first; File.Delete does not throw when the file
                        // is absent.
                        File.Delete(toNewFileName);
                        File.Move(needReSizeImgName, toNewFileName);
                    }
                    else
                    {
                        Directory.CreateDirectory(newDirectory);
                        File.Move(needReSizeImgName, toNewFileName);
                    }
                    // The rest of the method now reads the moved copy; if the move failed, the
                    // method has already returned false and the original file is left in place.
                    sourcePath = toNewFileName;
                }
                catch (Exception ex)
                {
                    string sErr = ex.Message;
                    return false;
                }
            }
            try
            {
                Image oldImg = Image.FromFile(Path.GetFullPath(sourcePath));
                // The image is stretched to a fixed 200x200 size, whatever its aspect ratio. The
                // loaded image is released first, since a small one is saved over its own file.
                Bitmap bmp = new Bitmap(oldImg, new Size(200, 200));   //根据需要重置图像大小
                oldImg.Dispose();
                // The output is always JPEG at quality 100 under the original name, so a file
                // named .png ends up holding JPEG data.
                bool bSaved = SaveAsJPEG(bmp, targetPath, 100);
                bmp.Dispose();
                GC.Collect();
                return bSaved;
            }
            catch (Exception ex)
            {
                string sErr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The tag chooses the encoder: "jpg" and "jpeg" go through SaveAsJPEG, and "png" goes
        /// through SaveAsFormat. Any other tag saves nothing, and the method still returns true
        /// because the save results are not checked. False comes only from an exception while
        /// loading or resizing.
        /// </summary>
        public static bool CompressGoodsImg(string sourcePath, string targetPath, string imgTag)
        {
            try
            {
                Image oldImg = Image.FromFile(Path.GetFullPath(sourcePath));
                // Like CompressPicture, this stretches to exactly 200x200 whatever the aspect
                // ratio, and disposes the source image before saving to release its file lock.
                Bitmap bmp = new Bitmap(oldImg, new Size(200, 200));   //根据需要重置图像大小
                oldImg.Dispose();
                if (imgTag == "jpg")       //jpg格式
                {
                    SaveAsJPEG(bmp, targetPath, 100);
                }
                else if (imgTag == "png")  //png格式
                {
                    SaveAsFormat(bmp, ImageFormat.Png, targetPath, 100);
                }
                else if (imgTag == "jpeg") //jpeg格式
                {
                    SaveAsJPEG(bmp, targetPath, 100);
                }
                bmp.Dispose();
                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                string sErr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 创建压缩门店背景图片线程
        /// </summary>
        public static void SetCompressLocaleImg()
        {
            //替换商品图片的线程
            Thread thrcom = new Thread(() => CompressLocaleImg(), 1024 * 512);//(补充参数)第二个参数设置为512KB
            // The thread name comes from the current local time, so two threads started within the
            // same second get the same name.
            thrcom.Name = string.Format("Thread{0}",System.DateTime.Now.ToString());
            // IsBackground is not set, so this is a foreground thread and the process stays alive
            // until the pass over the store images finishes.
            thrcom.Start();
        }

        /// <summary>
        /// 得到某个文件夹下的某种扩展名格式的文件总数
        /// </summary>
        /// <param name="path">文件夹路径</param>
        /// <param name="ext">扩展名</param>
        /// <returns></returns>
        public static int GetFileCount(string path, string ext)
        {
            int n = 0;
            // A missing folder counts as zero files rather than raising an error.
            if (!Directory.Exists(path)) { return n; }
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            // Only files directly in the folder are listed; subfolders are not searched.
            FileInfo[] files = dirInfo.GetFiles();        //当目录下的文件
            foreach (FileInfo f in files)             //查找文件
            {
                // The comparison is exact and case-sensitive, and ext must include the dot: ".jpg"
                // counts "a.jpg" but not "a.JPG" or "a.jpeg".
                if (Path.GetExtension(f.Name) == ext)
                //Path.GetExtension()方法返回指定路径字符串的扩展名。
                {
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// 创建压缩商品图片线程
        /// </summary>
        public static void SetCompressGoodsImg()
        {
            try
            {
                //商品图片的线程
                string path = Application.StartupPath + "\\GoodsImg";
                if(!Directory.Exists(path)) Directory.CreateDirectory(path);
                // This counts every file in GoodsImg whatever its extension; files in the icons
                // subfolder are not included.
                int iGoodImgCounts = Directory.GetFiles(path).Length;

                path = Application.StartupPath + "\\GoodsImg\\icons";
                if (!Directory.Exists(path))Directory.CreateDirectory(path);
                int iIconCounts = Directory.GetFiles(path).Length;

                // There is no work when GoodsImg is empty, or when icons already holds at least as
                // many files; a folder with 5 images and 5 icons starts no thread.
                if (iGoodImgCounts == 0) return;
                if (iIconCounts >= iGoodImgCounts) return;

                // The thread runs the parameterless CompressGoodsImg with a 512 KB stack. Any
                // exception during setup is swallowed, so a failure here simply starts no thread.
                Thread thrcom = new Thread(() => CompressGoodsImg(), 1024 * 512);//(补充参数)第二个参数设置为512KB
                thrcom.Name = string.Format("Thread{0}", System.DateTime.Now.ToString());
                thrcom.Start();
            }
            catch
            { }
        }

        /// <summary>
        /// 压缩处理门店图片
        /// </summary>
        public static void CompressLocaleImg()
        {
            // A null list means no store images were found, so nothing is done.
            if (SysVar.files_LocaleImgs == null) return;
            try
            {
                // Each file is resized in place by CompressPicture, so running this twice on a
                // large image moves the already-resized output into Temp the second time.
                foreach (string file in SysVar.files_LocaleImgs)              //查找文件
                {
                    CompressPicture(file);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 压缩处理商品图片
        /// </summary>
        public static void CompressGoodsImg()
        {
            string sysPath = Application.StartupPath + "\\GoodsImg";
            // The dialog is never shown; it only carries the GoodsImg path, which is read back
            // through SelectedPath.
            FolderBrowserDialog foldPath = new FolderBrowserDialog();
            foldPath.SelectedPath = sysPath;

            // The three passes (jpg, png, jpeg) reuse the shared SysVar.files_GoodsImgs field, so
            // after this method ends it holds only the .jpeg list.
            SysVar.files_GoodsImgs = Directory.GetFiles(foldPath.SelectedPath, "*.jpg");
            string GoodsImgsIcons = Application.StartupPath + "\\GoodsImg\\icons";
            string CompressImgName = "";
            int iIconCounts = 0;
            if (SysVar.files_GoodsImgs.Length != 0)
            {
                iIconCounts = GetFileCount(GoodsImgsIcons, ".jpg");
                // A pass is skipped when the icon count for its extension already equals the
                // source count. For example, 10 .jpg images and 10 .jpg icons means no work even
                // if the names differ.
                if (iIconCounts != SysVar.files_GoodsImgs.Length)
                {
                    try
                    {
                        foreach (string file in SysVar.files_GoodsImgs)              //查找文件
                        {
                            // The icon path is the source file's folder plus icons, keeping the
                            // same file name, so each source maps to exactly one icon.
                            CompressImgName = Path.GetDirectoryName(file) + "\\icons\\" + Path.GetFileName(file);
                            // Existing icons are never rebuilt; only missing ones are created.
                            if (!File.Exists(CompressImgName))
                            {
                                CompressGoodsImg(file, CompressImgName, "jpg");
                            }
                        }
                    }
                    catch
                    { }
                }
            }
           
            // The try blocks are per pass, so an exception aborts only the rest of that
            // extension's files, and the next pass still runs.
            SysVar.files_GoodsImgs = Directory.GetFiles(foldPath.SelectedPath, "*.png");
            if (SysVar.files_GoodsImgs.Length != 0)
            {
                iIconCounts = GetFileCount(GoodsImgsIcons, ".png");
                if (iIconCounts != SysVar.files_GoodsImgs.Length)
                {
                    try
                    {
                        foreach (string file in SysVar.files_GoodsImgs)              //查找文件
                        {
                            CompressImgName = Path.GetDirectoryName(file) + "\\icons\\" + Path.GetFileName(file);
                            if (!File.Exists(CompressImgName))
                            {
                                CompressGoodsImg(file, CompressImgName, "png");
                            }
                        }
                    }
                    catch
                    { }
                }
            }

            SysVar.files_GoodsImgs = Directory.GetFiles(foldPath.SelectedPath, "*.jpeg");
            if (SysVar.files_GoodsImgs.Length != 0)
            {
                iIconCounts = GetFileCount(GoodsImgsIcons, ".jpeg");
                if (iIconCounts != SysVar.files_GoodsImgs.Length)
                {
                    try
                    {
                        foreach (string file in SysVar.files_GoodsImgs)              //查找文件
                        {
                            CompressImgName = Path.GetDirectoryName(file) + "\\icons\\" + Path.GetFileName(file);
                            if (!File.Exists(CompressImgName))
                            {
                                CompressGoodsImg(file, CompressImgName, "jpeg");
                            }
                        }
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// 判断是不是数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNumeric(string str)
        {
            // This is true only for a non-empty string made entirely of digits, so null, "", "-1"
            // and "1.5" all return false. The regex \d also accepts non-ASCII Unicode digits.
            if (str != null &&
                System.Text.RegularExpressions.
                    Regex.IsMatch(str, @"^\d+$"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 查找门店背景图片
        /// </summary>
        /// <param name="goodsName">商品名称</param>
        /// <param name="goodsCode">商品编码</param>
        /// <returns></returns>
        public static string GetGoods_LocaleImg(string goodsName, string goodsCode,long lGoodsID)
        {
            if (SysVar.files_LocaleImgs == null) return "";
            // A file must share more than two non-digit characters with the product name to win
            // the second pass, and this starting value of 2 sets that floor.
            int iCount = 2;
            string sRet = "";
            try
            {
                foreach (string file in SysVar.files_LocaleImgs)              //查找文件
                {
                    string sFileName = Path.GetFileNameWithoutExtension(file);
                    string sIdPrefix = lGoodsID.ToString() + "_";
                    // First pass takes the first file whose name without extension equals the
                    // product code or product name, or starts with the product ID followed by an
                    // underscore. For example, ID 1052 matches "1052_front.jpg" and ID 52 does not.
                    if ((goodsCode == sFileName) || (goodsName == sFileName) || (sFileName.StartsWith(sIdPrefix)))
                    {
                        // Only the file name with its extension is returned, without the folder;
                        // the first match in list order wins.
                        sRet = Path.GetFileName(file);
                        return sRet;
                    }
                }

                // The second pass is a fuzzy fallback. For each file it counts the characters of
                // goodsName that occur anywhere in the file name, ignoring digits. Repeated
                // characters in goodsName count each time.
                foreach (string file in SysVar.files_LocaleImgs)              //查找文件
                {
                    string sFileName = Path.GetFileNameWithoutExtension(file);
                    int iTempCount = 0;
                    foreach (char c in goodsName)
                    {
                        if (sFileName.IndexOf(c) > -1)
                        {
                            if (!IsNumeric(c.ToString()))
                            {
                                iTempCount++;
                            }
                        }
                    }
                    // The test is strict, so on a tie the earlier file keeps the match. For
                    // example, name "abcd" against file "xbcd" gives 3, which beats 2, and a later
                    // file that also scores 3 does not replace it.
                    if (iTempCount > iCount)
                    {
                        iCount = iTempCount;
                        sRet = Path.GetFileName(file);
                    }
                }
            }
            catch
            { }

            // An empty string means no file matched, or an exception was swallowed partway through
            // the search.
            return sRet;
        }

        /// <summary>
        /// 开启一个线程更新商品的门店背景图片路径
        /// </summary>
        public static void SetGoodsLocaleImg()
        {
            //替换商品图片的线程
            Thread thrcom = new Thread(() => SetGoodsLocaleImgExe(), 1024 * 512);//(补充参数)第二个参数设置为512KB
            thrcom.Name = string.Format("Thread{0}", System.DateTime.Now.ToString());
            thrcom.Start();
        }

        /// <summary>
        /// 更新商品的门店背景图片路径
        /// </summary>
        /// <returns></returns>
        public static bool SetGoodsLocaleImgExe()
        {
            // Only products whose image column is empty or NULL are selected, so products that
            // already have an image are never overwritten here.
            string sql = "SELECT FItemID,prmc,prtm FROM ProductK where FGoodsImg = '' or FGoodsImg is null";
            DataTable tempData = DataHelperLocal.GetDataTable(sql);
            bool bRet = false;

            SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
            conn.Open();

            // All updates share one transaction, so the whole batch either commits together or is
            // rolled back together.
            SQLiteTransaction tran = conn.BeginTransaction();
            try
            {
                sql = "Update ProductK set FGoodsImg = @FGoodsImg where FItemID = @FItemID";
                foreach (DataRow dr in tempData.Rows)
                {
                    string sGoodsName = CommonFun.ConvertToString(dr["prmc"]);
                    string sGoodsCode = CommonFun.ConvertToString(dr["prtm"]);
                    long lGoodsID = CommonFun.ConvertToInt64(dr["FItemID"]);
                    // When no file matches, the empty string is written back; such products stay
                    // eligible and are retried on the next run.
                    string sValue = GetGoods_LocaleImg(sGoodsName, sGoodsCode, lGoodsID);
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("@FItemID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FItemID"]);
                    cmd.Parameters.Add("@FGoodsImg", DbType.String).Value = sValue;
                    cmd.CommandTimeout = 0;
                    cmd.ExecuteNonQuery();
                }
                tran.Commit();
                bRet = true;
            }
            catch (Exception ex)
            {
                string sErr = ex.Message;
                // Any failure rolls back every update made in this run and the method returns
                // false.
                tran.Rollback();
            }
            finally
            {
                conn.Close();
                conn = null;
            }

            return bRet;
        }

        /// <summary>
        /// 保存商品
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="hDataType"></param>
        /// <param name="isSaveLog"></param>
        /// <returns></returns>
        public static bool SetPosBase_Goods(DataSet ds, int hDataType, bool isSaveLog)
        {
            bool bRet = false;
            // The DataSet must hold at least two tables: table 0 has the product rows and table 1
            // has the exchange record, whose first row supplies FLastTime.
            DataTable sTable = ds.Tables[0];
            DataTable sExTable = ds.Tables[1];

            // When either table is empty there is nothing to save, and this counts as success.
            if (sTable.Rows.Count == 0 || sExTable.Rows.Count == 0) return true;

            long lastTime = CommonFun.ConvertToInt64(sExTable.Rows[0]["FLastTime"]);              
            SQLiteConnection conn = new SQLiteConnection(SysVar.sLocalCon);
            conn.Open();

            SQLiteTransaction tran = conn.BeginTransaction();
            try
            {
                // INSERT OR REPLACE overwrites an existing row that conflicts on a unique key
                // instead of failing. Several price tiers and maxjhj are always written as 0.
                string sql = "Insert Or Replace into ProductK(FItemID, Przdm, ItemBZ, FNumber, prtm, prpym, prmc, ggxh, UnitName, UnitXS, jhj, lsj, pfj, pfj1, pfj2, pfj3, pfj4, grading, prcd, vipdj, vipdj1, vipdj2, vipdj3, vipdj4, maxjhj, prlbID, Fcompagesflag, integral, isuse, Update_time, minpfj, Int_other2, mPrB_ID,FPriceMode, SaveCyc, mPrA_ID,FTopClassID,FCorpID,FProImage,FSourceCorpID,FModifyTime) values(@FItemID, @Przdm, @ItemBZ, @FNumber, @prtm, @prpym, @prmc, @ggxh, @FUnitName, @UnitXS, @jhj,@lsj, @pfj, 0, 0, 0, 0, @grading, @prcd, @vipdj, 0, 0, 0, 0, 0, @prlbID, @Fcompagesflag, @integral, @isuse, @Update_time, @minpfj, @Int_other2, @mPrB_ID,@FPriceMode, @SaveCyc, @mPrA_ID,@FTopClassID,@FCorpID,@FGoodImg,@FSourceCorpID,@FModifyTime)";

                int iRet = 0;
                bool bFlag = true;
                foreach (DataRow dr in sTable.Rows)
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    cmd.CommandText = sql;
                    cmd.Parameters.Add("@FItemID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FItemID"]);
                    cmd.Parameters.Add("@Przdm", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FSubItemID"]);
                    cmd.Parameters.Add("@ItemBZ", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FItemFlag"]);
                    cmd.Parameters.Add("@FNumber", DbType.String).Value = CommonFun.ConvertToString(dr["FNumber"]);
                    cmd.Parameters.Add("@prtm", DbType.String).Value = CommonFun.ConvertToString(dr["FCode"]);
                    cmd.Parameters.Add("@prpym", DbType.String).Value = CommonFun.ConvertToString(dr["FSpelling"]);
                    cmd.Parameters.Add("@prmc", DbType.String).Value = CommonFun.ConvertToString(dr["FName"]);
                    cmd.Parameters.Add("@ggxh", DbType.String).Value = CommonFun.ConvertToString(dr["FSpec"]);
                    cmd.Parameters.Add("@FUnitName", DbType.String).Value = CommonFun.ConvertToString(dr["FUnitName"]);
                    cmd.Parameters.Add("@UnitXS", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FConvert"]);
                    cmd.Parameters.Add("@jhj", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPurPrice"]);
                    cmd.Parameters.Add("@lsj", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPosPrice"]);
                    cmd.Parameters.Add("@pfj", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FSelPrice"]);
                    cmd.Parameters.Add("@vipdj", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FVipPrice"]);
                    cmd.Parameters.Add("@prcd", DbType.String).Value = CommonFun.ConvertToString(dr["FMadeIn"]);
                    cmd.Parameters.Add("@prlbID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FClassID"]);
                    cmd.Parameters.Add("@integral", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FPoint"]);
                    cmd.Parameters.Add("@minpfj", DbType.Decimal).Value = CommonFun.ConvertToDecimal(dr["FLowestDis"]);
                    cmd.Parameters.Add("@isuse", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FDeleted"]);
                    cmd.Parameters.Add("@FTopClassID", DbType.Int64).Value = CommonFun.ConvertToInt64(dr["FTopClassID"]);
                    cmd.Parameters.Add("@FPriceMode", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FPriceType"]);
                    cmd.Parameters.Add("@FGoodImg", DbType.String).Value = CommonFun.ConvertToString(dr["FGoodImg"]);
                    cmd.Parameters.Add("@Fcompagesflag", DbType.Int16).Value = CommonFun.ConvertToInt(dr["FPackFlag"]);
                    cmd.Parameters.Add("@FSourceCorpID", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FCorpID"]);
                    cmd.Parameters.Add("@SaveCyc", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FLife"]);
                    cmd.Parameters.Add("@grading", DbType.String).Value = CommonFun.ConvertToString(dr["FAttribute"]);
                    // Update_time is the local time of each insert, while FModifyTime below
                    // carries the server's FLastTime shared by every row in this batch.
                    cmd.Parameters.Add("@Update_time", DbType.DateTime).Value = System.DateTime.Now;
                    cmd.Parameters.Add("@mPrB_ID", DbType.Int64).Value = CommonFun.ConvertToInt(dr["FBrandID"]);
                    cmd.Parameters.Add("@mPrA_ID", DbType.Int64).Value = 0;
                    // FCorpID is always the current company from SysVar, while the row's own
                    // FCorpID is kept in FSourceCorpID.
                    cmd.Parameters.Add("@FCorpID", DbType.Int64).Value = SysVar.iCorpID;
                    cmd.Parameters.Add("@Int_other2", DbType.Int32).Value = CommonFun.ConvertToInt(dr["FPointType"]);
                    cmd.Parameters.Add("@FModifyTime", DbType.Int64).Value = lastTime;

                    cmd.CommandTimeout = 0;
                    iRet = cmd.ExecuteNonQuery();
                    // A row that changes nothing clears bFlag, but the loop continues and the
                    // transaction is still committed; only the return value reports it.
                    if (iRet <= 0) bFlag = false;
                }

                tran.Commit();
                bRet = bFlag;

                // The exchange position is recorded only when every row succeeded and the caller
                // asked for logging. The result of SetDataExchange then becomes the method's
                // return value.
                if (bFlag && sExTable.Rows.Count > 0 && isSaveLog)
                {
                    // The highest local FItemID after the save is passed to SetDataExchange
                    // together with the server's exchange row.
                    sql = "Select Max(FItemID) as FLastID from ProductK";                    //获取本地最后ID
                    DataTable tmpTable = DataHelperLocal.GetDataTable(sql);

                    if (tmpTable.Rows.Count > 0) 
                        bRet = SysDataService.SetDataExchange(sExTable, tmpTable, hDataType);
                }
            }
            catch (Exception ex)
            {
                CommonFun.WriteTxtLog("下载保存商品资料异常:" + ex.Message + "\r\n");
                // Errors are written to the text log, and the rollback undoes every row inserted
                // in this call.
                if (tran.Connection != null) tran.Rollback();
            }
            finally
            {
                conn.Close();
                conn = null;
            }
            return bRet;
        }
    }
}
