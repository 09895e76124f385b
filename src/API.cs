/*
 * Keeps process-wide settings in public static fields and wraps the Win32 private-profile calls,
 * so INI values can be written and read by section and key. Every call takes the INI file path as
 * an argument rather than using a stored one.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace NorlaDor
{
    public class API
    {
        public static string sIniFile = "";
        public static int dTime = 5;
        public static string sLocalCon = "";
        public static string sUrl = "https://dev.mall-service.example/api/ws/mallService.php?wsdl";

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key,string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 写入INI文件
        /// </summary>
        /// <param name="Section">段落</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        /// <param name="filepath">路径</param>
        public static void IniWriteValue(string Section, string Key, string Value, string filepath)
        {
            WritePrivateProfileString(Section, Key, Value, filepath);
        }

        /// <summary>
        /// 读取INI文件
        /// </summary>
        /// <param name="Section">段落</param>
        /// <param name="Key">键</param>
        /// <param name="filepath">路径</param>
        public static string IniReadValue(string Section, string Key, string filepath)
        {
            // The buffer capacity and the size argument are both 255, so a longer value comes back
            // cut to fit. A missing section or key yields the empty default.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, filepath);
            return temp.ToString();
        }
    }
}
