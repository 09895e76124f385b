/*
 * Each test seeds a local database with one category, two goods and some scale rows, then calls
 * SendToScales with a time of 300. It then checks three things: the numbered goods table, the
 * lines written to the file named by SCALE_STUB_LOG, and the messages raised through SetLog. The
 * theory covers how BalanceMode reshapes FNumber and the PLU. The fact covers the output of each
 * scale type, a refused address, a scale skipped by its FLastTime, and the FLastTime written back
 * after sending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    /// <summary>
    /// Goods sent to the scales through SysGoodsScale.SendToScales, against the scale stand-ins of
    /// stubs/native, which record what they got in the file named by SCALE_STUB_LOG.
    /// </summary>
    public class ScaleTests
    {
        /// <summary>
        /// Collects SetLog messages in the order raised; xUnit builds a new instance per test, so
        /// the list starts empty each time.
        /// </summary>
        readonly List<string> log = new List<string>();

        /// <summary>
        /// Calls TestDb.Create first, so every call gets a new database. The scales argument is
        /// pasted into the SQL as a values list, so it must be well-formed tuples of (FItemID,
        /// FNumber, FTypeID, FAutoDownFlag, FLastTime, FUnitID).
        /// </summary>
        SysGoodsScale Seed(string scales, int balanceMode)
        {
            TestDb.Create();
            // Both goods carry FModifyTime 200 and isuse 1. Scales with FLastTime 0 therefore
            // receive them, while the scale with FLastTime 500 gets nothing.
            TestDb.Exec("insert into ProductLb (LB_ID, lb_zdm, lb_mc) values (1, '01', 'Fresh');"
                + "insert into ProductK (FItemID, FNumber, prtm, prmc, lsj, isuse, FPriceMode, SaveCyc, prlbID, FModifyTime) values"
                + " (7, '123', '99', '香蕉', 8.999, 1, 1, 3, 1, 200), (42, '2100042', '2012345', '苹果', 12.345, 1, 2, 7, 1, 200);"
                + "update Parameter set BalanceInfo = '21', BalanceMode = " + balanceMode + ";"
                + "insert into t_BS_ScaleInfo (FItemID, FNumber, FTypeID, FAutoDownFlag, FLastTime, FUnitID) values " + scales);
            SysGoodsScale sgs = new SysGoodsScale();
            // The handler is attached before SendToScales runs, so no message raised during the
            // send is lost.
            sgs.SetLog += m => log.Add(m);
            return sgs;
        }

        [Theory]
        [InlineData(7, "2100007,2100042", "1,2")]     // BalanceInfo + last five of FItemID, PLU = position
        [InlineData(8, "123,2100042", "1,345")]       // last three digits of the barcode
        [InlineData(10, "2100123,2100042", "1,2")]    // BalanceInfo + last five of FNumber, PLU = position
        public void BindDataNumbersThePluPerBalanceMode(int mode, string numbers, string plus)
        {
            SysGoodsScale sgs = Seed("(1, '127.0.0.7', 7, 1, 0, 4)", mode);
            sgs.SendToScales(300);

            // With mode 7, FItemID 7 becomes "21" + "00007" = 2100007. With mode 10, FNumber 123
            // becomes "21" + "00123" = 2100123. The good numbered 2100042 keeps the same number in
            // all three modes.
            Assert.Equal(numbers, string.Join(",", sgs.dtGoods.Rows.Cast<DataRow>().Select(r => r["FNumber"])));
            // The isuse column, seeded as 1, holds the assigned PLU after sending. With mode 8 the
            // second good gets 345, the end of its prtm 2012345.
            Assert.Equal(plus, string.Join(",", sgs.dtGoods.Rows.Cast<DataRow>().Select(r => r["isuse"])));
        }

        [Fact]
        public void EachScaleTypeGetsTheGoodsAndARefusedScaleIsLogged()
        {
            // A unique file name keeps this run from reading lines left by another run.
            string file = Path.Combine(Path.GetTempPath(), "scales-" + Guid.NewGuid().ToString("N") + ".log");
            // These variables are process-wide and must be set before SendToScales.
            // SCALE_STUB_REFUSE names the one address whose connection fails.
            Environment.SetEnvironmentVariable("SCALE_STUB_LOG", file);
            Environment.SetEnvironmentVariable("SCALE_STUB_REFUSE", "127.0.0.15");
            // the console writes its scale files under its own folder, which must hold temp\ and AclasSDK\
            string app = Application.StartupPath;
            Directory.CreateDirectory(Path.Combine(app, "temp"));
            Directory.CreateDirectory(Path.Combine(app, "AclasSDK"));
            // Overwrite is true so a rerun does not fail on a copy left from before.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "AclasSDK", "AclasSDKConsole.exe"),
                Path.Combine(app, "AclasSDK", "AclasSDKConsole.exe"), true);
            // Scale types 4, 5, 5, 6, 8 and 4. The second type-5 scale is the refused address. The
            // last scale has FLastTime 500, which is not older than the goods.
            SysGoodsScale sgs = Seed("(1, '127.0.0.4', 4, 1, 0, 4), (2, '127.0.0.5', 5, 1, 0, 4), (3, '127.0.0.15', 5, 1, 0, 4),"
                + " (4, '127.0.0.6', 6, 1, 0, 4), (5, '127.0.0.8', 8, 1, 0, 4), (6, '127.0.0.9', 4, 1, 500, 4)", 0);

            sgs.SendToScales(300);
            string[] sent = File.ReadAllLines(file);

            // The type-4 line for good 42: price 12.345 appears as 001234, SaveCyc 7 as 007, and
            // BalanceInfo 21 follows.
            Assert.Contains("DH PLU 127.0.0.4 1P0042A2100042" + "001234" + "1" + "000000" + "007" + "2121"
                + "0000000000000000000002000000000000000000000000##苹果##苹果##苹果", sent);
            // Type 5 sends named fields; UPrice 1234 and UBDate 7 come from the same price and
            // SaveCyc.
            Assert.Contains(sent, l => l.StartsWith("SM SendLPlu") && l.EndsWith(
                "PLUNo=42 UPrice=1234 WeightUnit=1 BarFormat=5 EANFlags=21 ItemCode=0004200000 UBDate=7 MG=997 Name=苹果"));
            // Type 6 sends tab-separated fields with the price unscaled as 12.345 and SaveCyc 7
            // near the end.
            Assert.Contains(sent, l => l.StartsWith("DJ PLU 127.0.0.6 42\t42\t21\t1\t苹果\t\t\t12.345\t10\t2\t0\t1\t0\t2014/9/22 15:06:00\t0\t0\t0\t7\t"));
            // Type 8 shares the type-4 prefix but ends in a shorter trailer.
            Assert.Contains("DH PLU 127.0.0.8 1P0042A2100042" + "001234" + "1" + "000000" + "007" + "21"
                + "000000000000000000000000000000000000000000000000##苹果####", sent);
            Assert.DoesNotContain(sent, l => l.Contains("127.0.0.9"));   // its FLastTime is not older than the goods
            // The type-4 and type-8 scales report two goods, and the type-5 scale reports one.
            Assert.Contains("大华秤ID<127.0.0.4>下传成功.下传条数<2>", log);
            Assert.Contains("寺岗秤ID<127.0.0.5>下传成功.下传条数<1>", log);   // 123 is too short for a PLU
            Assert.Contains("电子称【127.0.0.15】连接错误，无法下传！", log);
            Assert.Contains("大华秤ID<127.0.0.8>下传成功.下传条数<2>", log);
            // ExecuteScalar returns SQLite integers as long, hence 300L; the time passed to
            // SendToScales is stored on the scale that received goods.
            Assert.Equal(300L, TestDb.Scalar("select FLastTime from t_BS_ScaleInfo where FItemID = 1"));
        }
    }
}
