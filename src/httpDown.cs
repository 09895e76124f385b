/*
 * Downloads a URL into a local folder. It streams the response in 1024-byte chunks to a file named
 * after the last segment of the URL path, and reports through three optional events. Subscribers
 * get the expected size first, then the running byte count, then a log line. Each successful
 * download raises the shared SysVar.DownFileYes counter. A separate static helper reads values
 * from an INI file.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Windows.Forms;

using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace NorlaDor
{
    public class httpDown
    {
        public delegate void InitalBar(long size);
        public event InitalBar initalProgressbar;
        public delegate void SetBarProgress(long size);
        public event SetBarProgress setBarprogress;
        public delegate void setLog(string msg);
        public event setLog SetLog;

        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string section, string key,
    string def, System.Text.StringBuilder retVal, int size, string filePath);
        /// <summary>
        /// Returns an empty string when the file is missing. Otherwise it returns the value, cut to
        /// at most 1023 characters by the 1024-character buffer, or an empty string when the key is
        /// absent.
        /// </summary>
        public static string ReadIniData(string Section, string Key, string iniFilePath)
        {
            if (System.IO.File.Exists(iniFilePath))
            {
                StringBuilder temp = new StringBuilder(1024);
                GetPrivateProfileString(Section, Key, "", temp, 1024, iniFilePath);
                return temp.ToString();
            }
            else
                return String.Empty;
        }

        //下载函数
        public bool HttpDownload(string downloadUrl, string localpath, int mFileIndex)
        {
            System.IO.Stream sr = null;
            System.IO.FileStream sw = null;
            StreamReader streamReader = null;
            bool bRes=false;
            int iFileWorkCount = 0;
            try
            {
                WebRequest wq = WebRequest.Create(downloadUrl);
                WebResponse wp = wq.GetResponse();

                // ContentLength is -1 when the server sends no length, and that value reaches
                // initalProgressbar unchanged.
                long totalBytes = wp.ContentLength;

                sr = wp.GetResponseStream();
                string fileName = System.IO.Path.GetFileName(wq.RequestUri.LocalPath);
                string localFilePath = localpath + "\\" + fileName;
                if (initalProgressbar != null) initalProgressbar(totalBytes);
                //判断目录是否存在
                string directorypath = Path.GetDirectoryName(localFilePath);

                if (!Directory.Exists(directorypath))
                {
                    Directory.CreateDirectory(directorypath);
                }

                // A URL path that ends in a slash gives an empty name. The body is then only
                // wrapped in a reader and nothing is written, yet the download still counts as
                // complete.
                if (fileName.Length == 0)
                {
                    streamReader = new StreamReader(sr);
                }
                else
                {
                    sw = new System.IO.FileStream(localFilePath, System.IO.FileMode.Create);
                    byte[] nbytes = new byte[1024];

                    while (true)
                    {
                        int wc = sr.Read(nbytes, 0, nbytes.Length);
                        if (wc == 0)
                        {
                            break;
                        }
                        sw.Write(nbytes, 0, wc);
                        iFileWorkCount += wc;
                        // Progress counts the bytes written so far.
                        if (setBarprogress != null) setBarprogress(iFileWorkCount);
                    }
                }
                if (setBarprogress != null) setBarprogress(totalBytes * 1024);
                if (SetLog != null) SetLog(DateTime.Now.ToString() + string.Format("  第{0}个文件下载完成;\r\n", mFileIndex));
                // This shared static counter goes up only after the whole body has been handled
                // without an exception.
                SysVar.DownFileYes++;
                bRes = true;
            }
            catch (Exception error)
            {
                bRes = false;
                // On failure the caller gets the exception itself and never a false return.
                throw;
            }
            finally
            {
                // Closing the reader also closes the response stream beneath it, which is why the
                // stream is closed only in the else branch.
                if (streamReader != null) streamReader.Close( );
                else if (sr != null) sr.Close();
                if (sw != null) sw.Close();
            }
            return bRes;        
        }
    }
}
