/*
 * Reads and writes INI values through API. Instance methods use the path given to the constructor.
 * The static methods use set.ini in SysVar.mCurrentPath, joined with a backslash.
 */
namespace NorlaDor
{
    /// <summary>
    /// INI配置文件
    /// </summary>
    public class IniFiles
    {
        public string path;

        public IniFiles(string iniPath)
        {
            path = iniPath;
        }

        public void IniWritevalue(string Section, string Key, string Value)
        {
            API.IniWriteValue(Section, Key, Value, path);
        }

        /// <summary>A value of set.ini beside the program; "" when it is missing.</summary>
        public static string ReadIniData(string Section, string Key)
        {
            return API.IniReadValue(Section, Key, SysVar.mCurrentPath + @"\set.ini");
        }

        public static void IniWriteValue(string Section, string Key, string Value)
        {
            API.IniWriteValue(Section, Key, Value, SysVar.mCurrentPath + @"\set.ini");
        }
    }
}
