/*
 * Writes set.ini through IniFiles and reads it back through two readers. It checks that a second
 * write to a key replaces its value and that sections stay apart. A missing file or a missing key
 * reads as empty text.
 */
using System;
using System.IO;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    /// <summary>set.ini written and read through the kernel32 INI calls (stubs/native stand-in on Mono).</summary>
    public class IniTests
    {
        [Fact]
        public void ValuesWrittenToSetIniAreReadBackAndReplaced()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = dir + @"\set.ini";
            Assert.Equal("", CommonFun.ReadIniData("FilesUpdate", "https", path));   // no file yet

            IniFiles ini = new IniFiles(path);
            ini.IniWritevalue("FilesUpdate", "https", "http://127.0.0.1:8080/update");
            ini.IniWritevalue("Other", "name", "x");
            ini.IniWritevalue("FilesUpdate", "name", "VelleRa20");
            ini.IniWritevalue("FilesUpdate", "https", "http://127.0.0.1:9/update");

            Assert.Equal("http://127.0.0.1:9/update", CommonFun.ReadIniData("FilesUpdate", "https", path));
            // httpDown's reader finds the key when section and key are written in a different
            // letter case.
            Assert.Equal("VelleRa20", httpDown.ReadIniData("filesupdate", "NAME", path));
            Assert.Equal("x", CommonFun.ReadIniData("Other", "name", path));
            Assert.Equal("", CommonFun.ReadIniData("FilesUpdate", "missing", path));
        }
    }
}
