/*
 * Downloads application update files over HTTP and reports progress and log text to its
 * subscribers through events. DownLoad is the entry point. It can first check a local database
 * value to see whether an upgrade is pending. CheckDownFileList then fetches the server's
 * UpdateListEx.xml into the Temp folder and compares it with the local copy to build
 * updateFileList. DownUpdateFile fetches each listed file into SysVar.mDownLoadPath, setting
 * SysVar.DownFileCount and resetting DownFileYes, and DownLoad clears SysVar.DownFileFlag at the
 * end. MoveFile later moves the downloaded non-zip files out of the DownLoad folder, and private
 * helpers extract, copy or delete files there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;

namespace NorlaDor
{
    public class DownFile
    {
        /// <summary>
        /// 设置进度条最大值
        /// </summary>
        /// <param name="size"></param>
        public delegate void InitalBar(long size);
        /// <summary>
        /// Raised through Down_initalProgressbar for each httpDown download, and once with the
        /// value 1 when there is nothing to fetch.
        /// </summary>
        public event InitalBar initalProgressbar;
        /// <summary>
        /// 进度条值
        /// </summary>
        /// <param name="size"></param>
        public delegate void SetBarProgress(long size);
        public event SetBarProgress setBarprogress;
        public delegate void CloseProgress();
        /// <summary>
        /// Raised when DownUpdateFile finishes or when the version check finds nothing to do. It is
        /// not raised when an exception from listing reaches DownLoad's catch.
        /// </summary>
        public event CloseProgress closeProgress;
        public delegate void setLog(string msg);
        /// <summary>
        /// Invoked directly, without a null check, so a handler must be attached before DownLoad
        /// runs.
        /// </summary>
        public event setLog SetLog;
        /// <summary>
        /// The local update list beside the executable. It is compared against the downloaded list,
        /// and CopyFolder overwrites it with that list.
        /// </summary>
        private string oldUpdateListXml = SysVar.mCurrentPath + "\\UpdateListEx.xml";//更新配置文件UpdateList.xml,在可执行程序文件夹下
        /// <summary>
        /// Where AppUpdater stores the server's list. If this file is absent after the download, no
        /// files are listed.
        /// </summary>
        private string newUpdateListXml = SysVar.mCurrentPath + "\\Temp\\UpdateListEx.xml";

        private string BackPath = SysVar.mCurrentPath + "\\Temp\\Back\\";

        //获取可更新数量
        private int availableUpdate = 0;

        /// <summary>
        /// Pairs of (file name, relative folder) taken from elements 0 and 2 of each update entry.
        /// An empty folder means the file sits directly under the download root.
        /// </summary>
        List<Tuple<string, string>> updateFileList = new List<Tuple<string, string>>();
        #region 下载当前更新包
        /// <summary>
        /// When false, DownLoad skips the database check and always fetches and compares the update
        /// list.
        /// </summary>
        public bool CheckVersion = true;
        /// <summary>
        /// Returns true when t_SystemPara holds an FPosVerUpgrade value lower than
        /// SysVar.FPosVerUpgrade. For example, a stored 3 against SysVar 5 gives one row and true,
        /// while a stored 5 against 5 gives no row and false. A null table or any exception is also
        /// reported as false, so a database error reads as no upgrade.
        /// </summary>
        private bool ExistsNewFile()
        {
            try
            {
                string strSql = string.Format(@"select FPosVerUpgrade from t_SystemPara where FPosVerUpgrade < {0}",
                                                                     SysVar.FPosVerUpgrade );
                System.Data.DataTable dtDown = DataHelperLocal.GetDataTable(strSql);
                if ((dtDown == null) || (dtDown.Rows.Count == 0)) return false;
                return true;

            }
            catch (Exception)
            {

                return false;
            }

        }
        public void DownLoad()
        {
            try
            {
                // Until the list is read, it counts as the one file still to come, so the menu's
                // completion check waits for this run and a failed run never looks complete.
                SysVar.DownFileCount = 1;
                SysVar.DownFileYes = 0;
                SetLog(DateTime.Now.ToString() + "  开始检查可升级文件。\r\n");
                // The early return below still passes through finally, so DownFileFlag is cleared
                // and the completion message is logged on every path, errors included.
                if (CheckVersion)
                {
                    if (!ExistsNewFile())
                    {
                        if (closeProgress != null) closeProgress();
                        SetLog(DateTime.Now.ToString() + "  当前没有升级文件可下载。\r\n");
                        return;
                    }
                }
                
                CheckDownFileList();
                DownUpdateFile();
            }
            catch (Exception er)
            {
                // A listing error has already been logged as 002 and rethrown, so it appears
                // twice, DownUpdateFile is skipped, and closeProgress is not raised.
                SetLog(DateTime.Now.ToString() + string.Format("  升级出错001：{0}\r\n", er.Message));
            }
            finally
            {
                SysVar.DownFileFlag = false;
                SetLog(DateTime.Now.ToString() + "  升级包下载完成。\r\n");
            }
        }
        /// <summary>
        /// Downloads the server list into Temp and asks AppUpdater which entries need updating.
        /// When no local list exists, the overload without the old path is used. The updater is
        /// disposed in finally whether or not listing fails.
        /// </summary>
        private void CheckDownFileList()
        {
            AppUpdater update = new AppUpdater();
            try
            {
                update.UpdaterUrl = SysVar.updateUrl + "/" + SysVar.softName + "/UpdateListEx.xml";
                update.DownAutoUpdateFile(SysVar.mCurrentPath + "//Temp");

                Hashtable updateList = new Hashtable();
                if (!File.Exists(newUpdateListXml))
                {
                    return;
                }
                if (!File.Exists(oldUpdateListXml))
                {
                    availableUpdate = update.CheckForUpdate(newUpdateListXml, out updateList);
                }
                else
                {
                    availableUpdate = update.CheckForUpdate(newUpdateListXml, oldUpdateListXml, out updateList);
                }

                if (availableUpdate > 0)
                {
                    // The Hashtable is read with integer keys 0 to Count-1. CheckForUpdate must
                    // therefore fill it with consecutive int keys whose values are string arrays
                    // of at least three elements, or the indexing throws.
                    for (int i = 0; i < updateList.Count; i++)
                    {
                        string[] fileEntry = (string[])updateList[i];
                        this.updateFileList.Add(new Tuple<string, string>(fileEntry[0], fileEntry[2]));
                    }
                }
            }
            catch (Exception E)
            {
                SetLog(DateTime.Now.ToString() + string.Format("  升级出错002：{0}\r\n", E.Message));
                throw;
            }
            finally
            {
                update.Dispose();
            }
        }

        /// <summary>
        /// Recursively copies a directory tree, overwriting files and skipping .MDF and .LDF files.
        /// Paths are joined by plain concatenation, so to must end with a separator, as the
        /// recursive call ensures. The new update list is copied over the local one at the end of
        /// every level, not just once. An error is logged as 003 and stops only the current level,
        /// while a parent level carries on.
        /// </summary>
        private void CopyFolder(string from, string to)
        {
            try
            {
                if (!Directory.Exists(to))
                    Directory.CreateDirectory(to);
                foreach (string sub in Directory.GetDirectories(from))
                {
                    // Only the last four characters are compared, case-insensitively, so a folder
                    // such as AppTemp is skipped as well.
                    if (sub.ToLower().Substring(sub.Length - 4) != "temp")
                    {
                        CopyFolder(sub + "\\", to + Path.GetFileName(sub) + "\\");
                    }
                }
                string szExt = "";
                foreach (string file in Directory.GetFiles(from))
                {
                    szExt = Path.GetExtension(file).ToUpper();
                    if (szExt != ".MDF" && szExt != ".LDF")
                    {
                        File.Copy(file, to + Path.GetFileName(file), true);
                    }
                }
                File.Copy(newUpdateListXml, SysVar.mCurrentPath + "\\UpdateListEx.xml", true);
            }
            catch (Exception er)
            {
                SetLog(DateTime.Now.ToString() + string.Format("  升级出错003：{0}\r\n", er.Message));
            }
        }
        private void DownExc_SetLog(string msg)
        {
            SetLog(msg);
        }
        /// <summary>
        /// Downloads the listed files one at a time, replacing the placeholder count of 1 with the
        /// real count. A failed file is logged as 004 and the loop moves on, so later files are
        /// still fetched. SetParaPosVersion runs only when no file failed, which includes the case
        /// of an empty list.
        /// </summary>
        private void DownUpdateFile()
        {
            bool isSuccess = true;
            if (this.updateFileList.Count == 0)
            {
                SetLog(DateTime.Now.ToString() + "  未检查到有更新的升级包。\r\n");
                // With nothing to fetch, subscribers still receive fixed initial and current
                // progress values through the same forwarders.
                Down_initalProgressbar(1);
                Down_setBarprogress(1025);
            }
            else
            {
                SetLog(DateTime.Now.ToString() + string.Format("  共检测到{0}个有更新的升级文件。\r\n",this.updateFileList.Count));
            }
            SysVar.DownFileCount = this.updateFileList.Count;
            SysVar.DownFileYes = 0;
            for (int i = 0; i < this.updateFileList.Count; i++)
            {
                string upFileName = updateFileList[i].Item1.Trim();
                string updatePath = updateFileList[i].Item2.Trim();
                try
                {
                    // Any earlier copy at the target is deleted first. For updatePath Report and
                    // file a.dll that is mDownLoadPath\Report\a.dll; with an empty updatePath it
                    // is mDownLoadPath\a.dll.
                    string oldFile = SysVar.mDownLoadPath + (string.IsNullOrEmpty(updatePath) ? "" : "\\" + updatePath) + "\\" + upFileName;
                    if (File.Exists(oldFile))
                    {
                        File.Delete(oldFile);
                    }
                    // The server URL mirrors the same layout, for example
                    // updateUrl/softName/Report/a.dll. Only the subfolder form adds a trailing
                    // separator to savePath.
                    string url = SysVar.updateUrl + "/" + SysVar.softName + "/" + upFileName;
                    string savePath = SysVar.mDownLoadPath;
                    if (!string.IsNullOrEmpty(updatePath))
                    {
                        url = SysVar.updateUrl + "/" + SysVar.softName + "/" + updatePath + "/" + upFileName;
                        savePath = SysVar.mDownLoadPath + "\\" + updatePath + "\\";
                    }
                    // A fresh httpDown per file has its events wired to this instance's
                    // forwarders, so its progress and log text reach this class's subscribers. The
                    // third argument is the file's one-based position in the list.
                    httpDown httpExc = new httpDown();
                    httpExc.initalProgressbar += new httpDown.InitalBar(Down_initalProgressbar);
                    httpExc.setBarprogress += new httpDown.SetBarProgress(Down_setBarprogress);
                    httpExc.SetLog += new httpDown.setLog(DownExc_SetLog);
                    httpExc.HttpDownload(url, savePath, i + 1);//下载开始
                }
                catch (Exception err)
                {
                    isSuccess = false;
                    SetLog(DateTime.Now.ToString() + string.Format("  下载出错004：{0}\r\n", err.Message));
                    CommonFun.WriteTxtLog("更新文件下载失败！" + err.Message);
                    continue;
                }
            }
            // Raised after the loop whether or not any file failed.
            if (closeProgress != null) closeProgress();
            if (isSuccess) SysClass.SetParaPosVersion();
        }
        private void Down_setBarprogress(long size)
        {
            if (setBarprogress != null) setBarprogress(size);
        }
        private void Down_initalProgressbar(long size)
        {
            if (initalProgressbar != null) initalProgressbar(size);
        }
        /// <summary>
        /// Moves each top-level non-zip file in the download folder to its path with every
        /// \DownLoad removed, for example C:\App\DownLoad\a.dll to C:\App\a.dll. The match is
        /// case-sensitive, and subfolders are not visited. File.Move throws if the destination
        /// exists. Because the catch sits outside the loop, the first failure is logged and the
        /// remaining files stay where they are.
        /// </summary>
        public void MoveFile()
        {
            try
            {
                foreach (string file in Directory.GetFiles(SysVar.mDownLoadPath))
                {
                    if (isZip(file))
                    {
                        continue;
                    }
                    if (File.Exists(file))
                    {
                        File.Move(file, file.Replace("\\DownLoad", ""));
                    }
                }
                
            }
            catch (Exception ex)
            {
                CommonFun.WriteTxtLog("更新失败！" + ex.Message);
            }        
        }
        /// <summary>
        /// Extracts each .zip found directly in the download folder into that same folder and
        /// ignores the result of each extraction. It does nothing if the folder is missing.
        /// </summary>
        private void Unzip()
        {
            if (!Directory.Exists(SysVar.mDownLoadPath)) return;
            foreach (string file in Directory.GetFiles(SysVar.mDownLoadPath))
            {
                if (isZip(file))
                {
                    UnZipFile(file, SysVar.mDownLoadPath);
                }
            }
        }
        /// <summary>
        /// Returns false when the archive is absent or any exception occurs. Files written before
        /// the exception remain on disk.
        /// </summary>
        private bool UnZipFile(string zipFilePath, string localPath)
        {
            bool isSuccess = true;
            try
            {
                if (!File.Exists(zipFilePath))
                {
                    return false;
                }
                using (ZipInputStream zipfiles = new ZipInputStream(File.OpenRead(zipFilePath)))
                {
                    ZipEntry theEntry;
                    while ((theEntry = zipfiles.GetNextEntry()) != null)//把一个压缩文件中的所有文件，一个一个的解压出来
                    {
                        string entryFileName = Path.GetFileName(theEntry.Name);//获取压缩文件中的文件名，包括后缀，不包含目录

                        if (!Directory.Exists(localPath)) //如果文件目录不存在，则创建目录
                        {
                            Directory.CreateDirectory(localPath);
                        }
                        // An entry whose path resolves outside localPath, such as ..\x.dll, is
                        // skipped rather than written.
                        if (!IsInsideFolder(localPath, localPath + "\\" + theEntry.Name))
                        {
                            continue;
                        }
                        string path = Path.GetDirectoryName(theEntry.Name);//获取压缩文件中的文件路径，路径相对于压缩文件。

                        string entryDir = localPath + "\\" + path;//解压文件所在路径
                        if (!Directory.Exists(entryDir))//如果文件目录不存在则创建文件目录
                        {
                            Directory.CreateDirectory(entryDir);
                        }
                        // Directory entries have an empty file name, so only their folder is
                        // created.
                        if (entryFileName != string.Empty)
                        {
                            using (System.IO.FileStream streamWriter = File.Create(localPath + "\\" + theEntry.Name))
                            {
                                //执行解压过程
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    // Copies the current entry in 2048-byte chunks. Read returns 0
                                    // at the end of this entry, not at the end of the archive.
                                    size = zipfiles.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception)
            {
                isSuccess = false;
            }
            return isSuccess;
        }
        /// <summary>
        /// Resolves both paths to absolute form and compares the prefix case-insensitively.
        /// Trimming the base and re-adding exactly one separator keeps C:\App\DownLoadX from
        /// matching a base of C:\App\DownLoad. An empty base means the current directory. For
        /// example, C:\App\DownLoad\..\x.dll resolves to C:\App\x.dll and returns false.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Tests only the extension, case-insensitively, so a.ZIP counts and the file's content is
        /// not examined.
        /// </summary>
        private bool isZip(string fileName)
        {
            bool Flag = false;
            if (Path.GetExtension(fileName).ToLower() == ".zip")
            {
                Flag = true;
            }
            return Flag;
        }
        /// <summary>
        /// Deletes every top-level .zip file in the download folder. GetFiles throws if the folder
        /// is missing, and nothing here catches that.
        /// </summary>
        private void DeleteZip()
        {
            foreach (string file in Directory.GetFiles(SysVar.mDownLoadPath))
            {
                if (isZip(file))
                {
                    File.Delete(file);
                }
            }
        }
        #endregion
    }
}
