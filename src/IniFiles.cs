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
    }
}
