/*
 * Builds a software folder with two files and an UpdateListEx.xml list under the Cloud fixture's
 * update path, then points SysVar at it. It runs DownFile.DownLoad four times: a full download, a
 * repeat, a list with a missing file, and a list that cannot be fetched. The checks cover the
 * files in DownLoad, the count of good downloads, the log and the FPosVerUpgrade saved in
 * t_SystemPara.
 */
using System.IO;
using System.Text;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    public class CloudUpdateTests
    {
        [Fact]
        public void DownLoadFetchesTheListedFilesOnceAndLogsAMissingOne()
        {
            using (Cloud c = new Cloud())
            {
                string soft = Path.Combine(c.Dir, "update", "VelleRa20");
                Directory.CreateDirectory(Path.Combine(soft, "sub"));
                File.WriteAllText(Path.Combine(soft, "a.txt"), "A");
                File.WriteAllText(Path.Combine(soft, "sub", "b.txt"), "B");
                // The {0} slot puts an extra entry ahead of the two real files; Path names the
                // subfolder both on the server and under DownLoad.
                string list = "<AutoUpdater><Files>{0}<File Name=\"a.txt\" Ver=\"1.0\" Path=\"\" /><File Name=\"b.txt\" Ver=\"1.0\" Path=\"sub\" /></Files></AutoUpdater>";
                File.WriteAllText(Path.Combine(soft, "UpdateListEx.xml"), string.Format(list, ""));
                SysVar.updateUrl = "http://127.0.0.1:" + c.Port + "/update";
                SysVar.softName = "VelleRa20";
                SysVar.mDownLoadPath = Path.Combine(SysVar.mCurrentPath, "DownLoad");
                SysVar.FPosVerUpgrade = 2;
                StringBuilder log = new StringBuilder();
                // Each run uses a new DownFile and appends its log messages to log.
                void Run() { DownFile down = new DownFile(); down.SetLog += m => log.Append(m); down.DownLoad(); }
                Run();

                Assert.Equal("A", File.ReadAllText(Path.Combine(SysVar.mDownLoadPath, "a.txt")));
                Assert.Equal("B", File.ReadAllText(Path.Combine(SysVar.mDownLoadPath, "sub", "b.txt")));
                Assert.Equal(2, SysVar.DownFileYes);
                // The requested version 2 is saved to t_SystemPara once the download succeeds.
                Assert.Equal(2, Cloud.Local("select FPosVerUpgrade from t_SystemPara"));

                File.Delete(Path.Combine(SysVar.mDownLoadPath, "a.txt"));
                Run();
                Assert.False(File.Exists(Path.Combine(SysVar.mDownLoadPath, "a.txt")));

                File.WriteAllText(Path.Combine(soft, "UpdateListEx.xml"), string.Format(list, "<File Name=\"c.txt\" Ver=\"1.0\" Path=\"\" />"));
                SysVar.FPosVerUpgrade = 3;
                SysVar.DownFileFlag = true;
                log.Clear();
                Run();
                // The missing c.txt logs an error and clears DownFileFlag, and version 3 is not
                // saved, so 2 remains.
                Assert.Contains("下载出错004", log.ToString());
                Assert.True(File.Exists(Path.Combine(SysVar.mDownLoadPath, "a.txt")));   // the files after the missing one still come
                Assert.False(SysVar.DownFileFlag);
                Assert.Equal(2, Cloud.Local("select FPosVerUpgrade from t_SystemPara"));

                // a list that cannot be fetched is an error, and the version stays to be upgraded
                SysVar.softName = "Missing";
                SysVar.FPosVerUpgrade = 4;
                Run();
                Assert.Equal(2, Cloud.Local("select FPosVerUpgrade from t_SystemPara"));
            }
        }
    }
}
