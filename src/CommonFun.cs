/*
 * Static helpers shared by the rest of the program: image bytes to and from files, INI values read
 * through the Win32 GetPrivateProfileString call, second counts from 1970 and 2000, tolerant
 * conversions of database values, log writing and process launching. The ConvertTo methods share
 * one pattern: null, DBNull and any conversion failure give a fixed fallback value instead of an
 * exception. GetDataExchange is the one member that reaches the database, passing its query to
 * DataHelperLocal.GetDataTable. Most methods catch their own exceptions and report failure through
 * the return value, so callers have to check for false, null or empty results.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace NorlaDor
{
    public static class CommonFun
    {
     
        /// <summary>
        /// Win32 INI reader: it writes the value into retVal, limited to the size given, and puts
        /// the default there when the section or key is absent.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        static extern long GetPrivateProfileString(string section, string key,
            string def, System.Text.StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 二制制转文件成图片
        /// </summary>
        /// <param name="binaryData"></param>
        /// <param name="filePath"></param>
        public static bool BinaryToImage(byte[] binaryData, string filePath)
        {
            // Any failure, such as a null array, bytes that are not a decodable image or a path
            // that cannot be written, gives false rather than an exception.
            try
            {
                using (System.IO.MemoryStream ms = new MemoryStream(binaryData))
                {
                    // Image.FromStream needs its stream open for as long as the image lives, so
                    // the image is disposed inside the stream's using block.
                    using (System.Drawing.Image imgPhoto = System.Drawing.Image.FromStream(ms))
                    {
                        // A relative path is resolved against the current working directory.
                        imgPhoto.Save(Path.GetFullPath(filePath));
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>  
        /// 转换图片成二进制  
        /// </summary>  
        /// <param name="imagePath">图片文件路径</param>  
        /// <returns>二进制数组</returns>  
        public static byte[] ImageToBinaryArray(string imagePath)
        {
            try
            {
                // A missing file gives null, the same result as a file that cannot be decoded.
                if (!File.Exists(imagePath)) return null;
                using (System.Drawing.Image img = System.Drawing.Image.FromFile(Path.GetFullPath(imagePath)))
                {
                    using (System.IO.MemoryStream ms = new MemoryStream())
                    {
                        // The image is re-encoded in its own RawFormat, so the returned bytes can
                        // differ from the file's bytes even though the format is the same.
                        img.Save(ms, img.RawFormat);
                        return ms.ToArray();
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 数据获取
        /// </summary>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public static DataTable GetDataExchange(string sTableName)
        {
            // Single quotes in the table name are doubled so the name stays inside the SQL
            // literal, e.g. a'b becomes 'a''b'. Null becomes an empty name and matches only rows
            // whose FTableName is empty.
            string sSql = string.Format("SELECT * from t_DataExchange where FTableName = '{0}'", (sTableName ?? "").Replace("'", "''"));
            // On a query error GetDataTable shows a message box, and this method then returns
            // null.
            return DataHelperLocal.GetDataTable(sSql);
        }

        public static string ReadIniData(string Section, string Key, string iniFilePath)
        {
            // A missing file returns an empty string without calling Win32.
            if (File.Exists(iniFilePath))
            {
                StringBuilder temp = new StringBuilder(1024);
                // Because the default is empty, a missing section or key also gives an empty
                // string, which callers cannot tell apart from a key set to nothing. Values longer
                // than the 1024-character buffer come back cut short.
                GetPrivateProfileString(Section, Key, "", temp, 1024, iniFilePath);
                return temp.ToString();
            }
            else
            {
                return String.Empty;
            }
        }

        public static long GetTimeStamp()
        {
            // Counts whole seconds since 1970-01-01 UTC. Convert.ToInt64 rounds the fraction to
            // the nearest integer, with ties to even, instead of truncating it, so 12.6 s elapsed
            // gives 13.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }

        public static long GetTimeStamp2000()
        {
            // Same count, measured from 2000-01-01 UTC. For the same instant it is 946684800 less
            // than GetTimeStamp (10957 days of 86400 s).
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(2000, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }

        /// <summary>
        /// The result holds only the decoded characters, e.g. "\u4e2d\u6587" gives "中文".
        /// </summary>
        public static String ConvertUnicode(String str)
        {
            String outStr = str;
            // Null and empty input are returned unchanged.
            if (!String.IsNullOrEmpty(str))
            {
                outStr = "";
                // The backslashes are dropped and everything before the first 'u' is skipped. Each
                // later piece must be only hex digits: "\u4e2d\u6587" gives pieces 4e2d and 6587.
                String[] strlist = str.Replace("\\", "").Split('u');
                try
                {
                    for (int i = 1; i < strlist.Length; i++)
                    {
                        //将unicode字符转为10进制整数，然后转为char中文字符   
                        outStr += (char)int.Parse(strlist[i], System.Globalization.NumberStyles.HexNumber);
                    }
                }
                catch
                {
                }
            }
            // A piece that is not hex stops decoding at that point, but the characters already
            // decoded are kept.
            return outStr;
        }

        /// <summary>
        /// Null, DBNull and any value whose conversion throws all give an empty string, so callers
        /// cannot tell a missing value from an empty one.
        /// </summary>
        public static string ConvertToString(object obj)
        {
            try
            {
                if (obj == null)
                {
                    return "";
                }
                else if (obj == DBNull.Value)
                {
                    return "";
                }
                else
                {
                    return Convert.ToString(obj);
                }
            }
            catch (Exception e)
            {
                return "";
            }
        }
        public static Boolean ConvertToBoolean(object obj)
        {
            try
            {
                // Convert.ToBoolean accepts bool, numbers (nonzero is true) and the strings "true"
                // or "false" in any case. A string such as "1" throws, so it gives false, just as
                // null and DBNull do.
                if (obj == null)
                {
                    return false;
                }
                else if (obj == DBNull.Value)
                {
                    return false;
                }
                else
                {
                    return Convert.ToBoolean(obj);
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Null, DBNull and values that cannot be converted all give 0, so a real zero and a
        /// missing value look alike. Strings are parsed with the current culture.
        /// </summary>
        public static Decimal ConvertToDecimal(object obj)
        {
            try
            {
                if (obj == null)
                {
                    return 0;
                }
                else if (obj == DBNull.Value)
                {
                    return 0;
                }
                else
                {
                    return Convert.ToDecimal(obj);
                }
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Same fallback rule as ConvertToDecimal: null, DBNull or a failed conversion give 0.
        /// </summary>
        public static double ConvertToDouble(object obj)
        {
            try
            {
                if (obj == null)
                {
                    return 0;
                }
                else if (obj == DBNull.Value)
                {
                    return 0;
                }
                else
                {
                    return Convert.ToDouble(obj);
                }
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// 返回时间类型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static DateTime ConvertToDateTime(object obj)
        {
            // The fallback is the current local time, so a missing or unparseable date cannot be
            // told apart from now.
            try
            {
                if (obj == null)
                {
                    return DateTime.Now;
                }
                else if (obj == DBNull.Value)
                {
                    return DateTime.Now;
                }
                else
                {
                    return Convert.ToDateTime(obj);
                }
            }
            catch (Exception e)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// 返回带年月日的字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ConvertToDate(object obj)
        {
            // A missing or unparseable value falls back to today's date in the same yyyy-MM-dd
            // form.
            try
            {
                if (obj == null)
                {
                    return DateTime.Now.ToString("yyyy-MM-dd");
                }
                else if (obj == DBNull.Value)
                {
                    return DateTime.Now.ToString("yyyy-MM-dd");
                }
                else
                {
                    DateTime dt = Convert.ToDateTime(obj);
                    return dt.ToString("yyyy-MM-dd");
                }
            }
            catch (Exception e)
            {
                return DateTime.Now.ToString("yyyy-MM-dd");
            }
        }
        /// <summary>
        /// 返回带年月日时分秒的字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ConvertToDateTimeStr(object obj)
        {
            // Works like ConvertToDate but adds 24-hour time. The fallbacks use the current local
            // time.
            try
            {
                if (obj == null)
                {
                    return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else if (obj == DBNull.Value)
                {
                    return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    DateTime dt = Convert.ToDateTime(obj);
                    return dt.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            catch (Exception e)
            {
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        public static int ConvertToInt(object obj)
        {
            try
            {
                if (obj == null)
                {
                    return 0;
                }
                else if (obj == DBNull.Value)
                {
                    return 0;
                }
                else
                {
                    // Convert.ToInt32 rounds a double or decimal to the nearest integer with ties
                    // to even, so 2.5 gives 2 and 3.5 gives 4. The string "2.5" throws and gives
                    // 0, and values outside the Int32 range also give 0.
                    return Convert.ToInt32(obj);
                }
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        public static Int64 ConvertToInt64(object obj)
        {
            try
            {
                if (obj == null)
                {
                    return 0;
                }
                else if (obj == DBNull.Value)
                {
                    return 0;
                }
                else
                {
                    // Same rules as ConvertToInt, over the Int64 range.
                    return Convert.ToInt64(obj);
                }
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        //去除磅秤上Json的非法字符
        public static  String RemoveIllegalCharacterForJson(String json)
        {
            StringBuilder sb = new StringBuilder(json);
            // Order matters: CR and LF first become the two-character escapes, then single quotes
            // become double quotes, then every forward slash is removed. The backslashes added by
            // the escapes are left alone. Example: {'w':'1/2'} becomes {"w":"12"}.
            return sb.Replace("\r", "\\r").Replace("\n", "\\n").Replace("'", "\"").Replace("/", "").ToString();
        }
        /// <summary>  
        /// 从右边截取字符串  
        /// </summary>  
        /// <param name="str"></param>  
        /// <param name="num"></param>  
        /// <returns></returns>  
        public static string GetLastStr(string str, int num)
        {
            int ilen = 0;
            // str must not be null. A string no longer than num is returned whole. Otherwise the
            // start index is Length - num, so "ABCDEF" with 3 starts at 3 and gives "DEF".
            if (str.Length > num)
            {
                ilen = str.Length - num;
                str = str.Substring(ilen, num);
            }
            return str;
        }

        /// <summary>
        /// 异常到文件中去
        /// </summary>
        /// <param name="input"></param>
        public static void WriteTxtLog(string input)
        {
            try
            {
                // The Log folder sits under the process's current working directory, which need
                // not be the executable's folder.
                string logDir = Directory.GetCurrentDirectory() + "\\Log";
                if (!Directory.Exists(logDir))
                {
                    Directory.CreateDirectory(logDir);
                }
                // Entries written in the same second go into the same file.
                string path = logDir + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";
                using (StreamWriter sw = File.AppendText(path))
                {
                    // The text is written exactly as given, with no newline or timestamp added,
                    // and any error while logging is dropped without notice.
                    sw.Write(input);
                }
            }
            catch (Exception e)
            {
            }
        }

        public static bool StartProcess(string filename, string[] args)
        {
            try
            {
                string argsStr = "";
                // Arguments are joined with single spaces and none is quoted, so an argument that
                // contains a space reaches the program as separate words. A null args array throws
                // here, and the method returns false.
                foreach (string str in args)
                {
                    argsStr = argsStr + str + " ";
                }
                argsStr = argsStr.Trim();
                Process pro = new Process();
                ProcessStartInfo proStartInfo = new ProcessStartInfo(filename, argsStr);
                pro.StartInfo = proStartInfo;
                // With shell execution off, filename has to be an executable rather than a
                // document opened through a file association.
                pro.StartInfo.UseShellExecute = false;
                // Returns as soon as the process has started and does not wait for it to exit.
                pro.Start();
                // Disposing releases only this handle; the started process keeps running.
                pro.Dispose();
                return true;
            }
            catch (Exception e)
            { 
            }
            return false;
        }
    }
}
