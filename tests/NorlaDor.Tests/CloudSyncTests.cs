/*
 * Cloud reserves a free loopback port and starts the cloud server in this process, from the
 * assembly under the extern alias cloudserver, with its own data folder. It recreates the local
 * test database, points the ':8080/' URLs of t_SystemUrl at that port and reloads the system
 * parameters so SysVar uses them. Sql passes admin SQL to the server, and Dispose stops it and
 * restores the goods image path. The tests run PosDataExchange.A_SynData and compare local tables
 * with the server's data across paging, a failed page and repeat syncs.
 */
extern alias cloudserver;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    /// <summary>
    /// A cloud server stand-in on a free port with its own data, and a fresh local database whose
    /// t_SystemUrl rows point at it (loaded through SysClass.GetSysPara as the console does).
    /// </summary>
    public sealed class Cloud : IDisposable
    {
        public readonly int Port;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "cloud-" + Guid.NewGuid().ToString("N"));
        readonly cloudserver::CloudServer.Program server;
        /// <summary>
        /// Field initializers run before the constructor, so this holds the path from before any
        /// ServeImage, for Dispose to put back.
        /// </summary>
        readonly string imgPath = SysVar.GoodsImgPath;

        public Cloud()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            server = new cloudserver::CloudServer.Program(Dir, Port);
            TestDb.Create();
            // Only URLs containing ':8080/' change; any others keep their host and port.
            TestDb.Exec("update t_SystemUrl set FUrl = replace(FUrl, ':8080/', ':" + Port + "/')");
            SysClass.GetSysPara(null);
        }

        public string Sql(string sql) { return server.AdminSql(sql); }

        /// <summary>
        /// Returns the second line of AdminSql's answer, which the tests treat as one value such as
        /// a count or max. An answer without a line break throws IndexOutOfRangeException.
        /// </summary>
        public string Value(string sql) { return Sql(sql).Split('\n')[1]; }

        /// <summary>Puts goods image 102 on the file server; the local images go under Dir. The local path.</summary>
        public string ServeImage()
        {
            // Ends with a separator because the returned path is built by plain concatenation.
            SysVar.GoodsImgPath = Path.Combine(Dir, "GoodsImg") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(Dir, "files", "goods"));
            File.WriteAllBytes(Path.Combine(Dir, "files", "goods", "102.jpg"), new byte[] { 1, 2, 3 });
            return SysVar.GoodsImgPath + "102.jpg";
        }

        public void Dispose()
        {
            server.Stop();
            SysVar.GoodsImgPath = imgPath;
        }

        public static long Local(string sql) { return Convert.ToInt64(TestDb.Scalar(sql)); }
    }

    public class CloudSyncTests
    {
        [Fact]
        public void GoodsComeInPagesAndASecondSyncFetchesOnlyTheChange()
        {
            using (Cloud c = new Cloud())
            {
                // one good a page; the middle page cannot be written, so the mark stays and the next sync fetches it
                c.Sql("update t_ServerPara set FValue = '1' where FName = 'PageSize'");
                // The trigger aborts the insert of 102, so only two goods land and the goods mark
                // FLastTime stays 0 for the next sync to start over.
                TestDb.Exec("create trigger busy before insert on ProductK when new.FItemID = 102 begin select raise(abort, 'busy'); end");
                new PosDataExchange().A_SynData();
                Assert.Equal(2, Cloud.Local("select count(*) from ProductK"));
                Assert.Equal(0, Cloud.Local("select FLastTime from t_DataExchange where FItemID = 1"));
                TestDb.Exec("drop trigger busy");

                c.Sql("update t_ServerPara set FValue = '2' where FName = 'PageSize'");
                new PosDataExchange().A_SynData();

                // With page size 2 all three goods and both classes arrive, and the goods mark
                // takes the cloud's latest FModifyTime.
                Assert.Equal(3, Cloud.Local("select count(*) from ProductK"));
                Assert.Equal(2, Cloud.Local("select count(*) from ProductLb"));
                Assert.Equal(c.Value("select max(FModifyTime) from t_Goods"), TestDb.Scalar("select FLastTime from t_DataExchange where FItemID = 1").ToString());

                // Both local names change, but only 101 changes in the cloud. Its whole row comes
                // again, so its name returns to 'Mineral water' with price 1.9, while 103 keeps
                // 'local'.
                TestDb.Exec("update ProductK set prmc = 'local' where FItemID in (101, 103)");
                // a new good whose class is not in the class delta: the class check fetches it by GetPosDataSet
                c.Sql("update t_Goods set FPosPrice = 1.9 where FItemID = 101;"
                    + "insert into t_GoodsClass (FItemID, FNumber, FName) values (12, '03', 'Frozen');"
                    + "update t_GoodsClass set FModifyTime = 0 where FItemID = 12;"
                    + "insert into t_Goods (FItemID, FNumber, FName, FClassID) values (104, '0301', 'Ice', 12)");
                new PosDataExchange().A_SynData();

                Assert.Equal("Mineral water", TestDb.Scalar("select prmc from ProductK where FItemID = 101"));
                Assert.Equal(1.9m, Convert.ToDecimal(TestDb.Scalar("select lsj from ProductK where FItemID = 101")));
                Assert.Equal("local", TestDb.Scalar("select prmc from ProductK where FItemID = 103"));
                Assert.Equal("Frozen", TestDb.Scalar("select lb_mc from ProductLb where LB_ID = 12"));
            }
        }

        [Fact]
        public void EveryOtherMasterDataTypeLandsLocally()
        {
            using (Cloud c = new Cloud())
            {
                // FDownBaseTime 7 arrives as 420, seven times 60. The remote command's two parts
                // join into one update that runs locally, and the mark of exchange row 24 takes
                // its id, 5.
                c.Sql("update t_ServerPara set FValue = '1' where FName = 'PageSize';"
                    + "update t_SystemPara set FDownBaseTime = 7, FHostDate = '2024-06-01';"
                    + "insert into t_RemoteDispose (FItemID, FSqlStr1, FSqlStr2) values (5, 'update t_SystemPara ', 'set FCheckDate = ''remote''')");
                PosDataExchange de = new PosDataExchange();
                int max = 0, last = 0;
                // The handlers keep the last maximum and the last value; last equal to max means
                // progress reached its end.
                de.SetProgressMax += m => max = m;
                de.SetProgress += v => last = v;
                de.A_SynData();

                foreach (string t in new[] { "handlers", "ha_RestrictPos", "Storage", "Employee", "ProductBrand", "y_AdjPriceDetail",
                    "y_AdjPointDetail", "t_SalesPromotion", "t_MemberDepositGive", "t_MemberTimeGive", "t_MemberTime", "t_MemberTimeGoods" })
                    Assert.True(Cloud.Local("select count(*) from " + t) > 0, t);
                // Two rows in each table show that, at one row a page, a second page was read too.
                Assert.Equal(2, Cloud.Local("select count(*) from handlers"));
                Assert.Equal(2, Cloud.Local("select count(*) from y_AdjPriceDetail"));
                // Each of these exchange rows has moved its time mark off 0.
                Assert.Equal(0, Cloud.Local("select count(*) from t_DataExchange where FItemID in (3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 14, 15) and FLastTime = 0"));
                Assert.Equal(420, SysVar.FDownBaseTime);
                Assert.Equal("remote", TestDb.Scalar("select FCheckDate from t_SystemPara"));
                Assert.Equal(5, Cloud.Local("select FLastID from t_DataExchange where FItemID = 24"));
                Assert.True(max > 0 && last == max);
            }
        }

        [Fact]
        public void SharedGoodsOfOtherCorpsAreRemoved()
        {
            using (Cloud c = new Cloud())
            {
                // Good 105 belongs to shared corp 2 and local 106 to group corp 3; after the sync
                // only three goods remain, none above 104.
                c.Sql("insert into t_Goods (FItemID, FNumber, FName, FClassID, FCorpID) values (105, '9', 'Shared', 10, 2);"
                    + "insert into t_ShareGoodsCorp (FCorpID) values (2); insert into t_GoodsGroup (FSubCorpID) values (3)");
                TestDb.Exec("insert into ProductK (FItemID, prmc, FCorpID, FSourceCorpID) values (106, 'Group', 3, 3)");
                new PosDataExchange().A_SynData();

                Assert.Equal(3, Cloud.Local("select count(*) from ProductK"));
                Assert.Equal(0, Cloud.Local("select count(*) from ProductK where FItemID > 104"));
            }
        }
    }
}
