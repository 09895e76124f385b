/*
 * Checks the goods-image work of the exchange. PosDataExchange.A_SynData fetches a goods image
 * from the file server, and A_SynGoodsImg sends local AI photos up and brings cloud photos down,
 * both against the Cloud fixture. The SysGoodsService steps match local photos to goods and shrink
 * them. The sync cases run a second sync to show that nothing already handled comes again, and
 * finally removes only the files and folders the test made.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    public class CloudImageTests
    {
        /// <summary>
        /// Encodes a blank size by size bitmap as JPEG; 8 px is enough where only the bytes travel,
        /// 500 px where shrinking to 200 px is checked.
        /// </summary>
        static byte[] Jpeg(int size = 8)
        {
            using (Bitmap b = new Bitmap(size, size))
            using (MemoryStream ms = new MemoryStream())
            {
                b.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        [Fact]
        public void GoodsImagesComeFromTheFileServerOnce()
        {
            using (Cloud c = new Cloud())
            {
                string image = c.ServeImage();
                new PosDataExchange().A_SynData();

                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(image));
                // FLastID of exchange row 18 ends at 102, the id of the image just fetched, and
                // the second sync does not download the deleted file again.
                Assert.Equal(102, Cloud.Local("select FLastID from t_DataExchange where FItemID = 18"));
                File.Delete(image);
                new PosDataExchange().A_SynData();
                Assert.False(File.Exists(image));
            }
        }

        [Fact]
        public void AiPhotosGoUpAndComeDownOnce()
        {
            string dir = Path.Combine(Application.StartupPath, "LocaleImg");
            // Remembers whether LocaleImg already existed, so finally deletes the folder only when
            // this test created it.
            bool made = !Directory.Exists(dir);
            using (Cloud c = new Cloud())
                try
                {
                    // the sysgoods endpoint comes from the program's .config appSettings
                    NameValueCollection settings = ConfigurationManager.AppSettings;
                    // AppSettings is read-only at run time; clearing the internal IsReadOnly flag
                    // by reflection lets Set change the endpoint in memory, not in the .config
                    // file.
                    typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
                    settings.Set("NorlaDor_sysgoods_POSWebService", "http://127.0.0.1:" + c.Port + "/Interfaces/POSWebService.asmx");
                    Directory.CreateDirectory(dir);
                    File.WriteAllBytes(Path.Combine(dir, "p101.jpg"), Jpeg());
                    // Good 101 has a photo on disk and no cloud row, so it must go up. Good 102
                    // has an empty local FGoodsImg and a cloud photo, so it must come down. Good
                    // 103 names its file with a parent-folder step, which must not land beside the
                    // program.
                    TestDb.Exec("insert into ProductK (FItemID, prmc, FCorpID, FGoodsImg, FTimeStamp) values (101, 'Water', 1, 'p101.jpg', 0), (102, 'Cola', 1, '', 0)");
                    string hex = BitConverter.ToString(Jpeg()).Replace("-", "");
                    c.Sql("insert into t_GoodImg (FItemID, FCorpID, FGoodsImg, FImageData) values (102, 1, 'p102.jpg', X'" + hex + "'), (103, 1, '../p103.jpg', X'" + hex + "')");
                    new PosDataExchange().A_SynGoodsImg();

                    // The upload shows as a non-empty blob for 101 in the cloud and as the local
                    // FTimeStamp of 101 having left 0.
                    Assert.True(int.Parse(c.Value("select length(FImageData) from t_GoodImg where FItemID = 101 and FGoodsImg = 'p101.jpg'")) > 0);
                    Assert.True(Cloud.Local("select FTimeStamp from ProductK where FItemID = 101") > 0);
                    Assert.True(File.Exists(Path.Combine(dir, "p102.jpg")));
                    Assert.Equal("p102.jpg", TestDb.Scalar("select FGoodsImg from ProductK where FItemID = 102"));
                    Assert.False(File.Exists(Path.Combine(Application.StartupPath, "p103.jpg")));
                    // The GoodLocaImg mark takes the cloud's latest FModifyTime; the two are
                    // compared as text because Value returns a string.
                    Assert.Equal(c.Value("select max(FModifyTime) from t_GoodImg"), TestDb.Scalar("select FLastTime from t_DataExchange where FTableName = 'GoodLocaImg'").ToString());

                    // Second pass: the removed p102 is not fetched again, and 101 is not sent
                    // again after its cloud row is deleted.
                    File.Delete(Path.Combine(dir, "p102.jpg"));
                    c.Sql("delete from t_GoodImg where FItemID = 101");
                    new PosDataExchange().A_SynGoodsImg();
                    Assert.False(File.Exists(Path.Combine(dir, "p102.jpg")));
                    Assert.Equal("0", c.Value("select count(*) from t_GoodImg where FItemID = 101"));
                }
                finally
                {
                    foreach (string f in new[] { "p101.jpg", "p102.jpg" }) File.Delete(Path.Combine(dir, f));
                    if (made) Directory.Delete(dir, true);
                }
        }

        [Fact]
        public void LocalImagesAreMatchedAndShrunkToThumbnails()
        {
            string goods = Path.Combine(Application.StartupPath, "GoodsImg"), locale = Path.Combine(Application.StartupPath, "LocaleImg");
            bool madeGoods = !Directory.Exists(goods), madeLocale = !Directory.Exists(locale);
            try
            {
                TestDb.Create();
                Directory.CreateDirectory(goods);
                Directory.CreateDirectory(locale);
                File.WriteAllBytes(Path.Combine(goods, "t901.jpg"), Jpeg(500));
                File.WriteAllBytes(Path.Combine(locale, "t902.jpg"), Jpeg(500));
                TestDb.Exec("insert into ProductK (FItemID, prmc, prtm, FGoodsImg) values (902, 'Tea', 't902', ''), (52, 'Milk', 'm52', '')");
                // a photo of good 1052 is no photo of good 52
                SysVar.files_LocaleImgs = new[] { Path.Combine(locale, "1052_front.jpg") }.Concat(Directory.GetFiles(locale, "*.jpg")).ToArray();

                // Goods images are shrunk into icons first, then local photos are matched to
                // goods. files_LocaleImgs is reset to the real files before CompressLocaleImg,
                // which shrinks t902.jpg in place to 200 px wide and keeps the original under
                // Temp.
                SysGoodsService.SetCompressGoodsImg();
                SysGoodsService.SetGoodsLocaleImgExe();
                SysVar.files_LocaleImgs = Directory.GetFiles(locale, "*.jpg");
                SysGoodsService.CompressLocaleImg();
                // Waits up to 100 polls of 100 ms for the icon, which may appear after
                // SetCompressGoodsImg has returned.
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(goods, "icons", "t901.jpg")); i++) System.Threading.Thread.Sleep(100);

                using (Image icon = Image.FromFile(Path.Combine(goods, "icons", "t901.jpg"))) Assert.Equal(200, icon.Width);
                using (Image shrunk = Image.FromFile(Path.Combine(locale, "t902.jpg"))) Assert.Equal(200, shrunk.Width);
                Assert.True(File.Exists(Path.Combine(locale, "Temp", "t902.jpg")));
                Assert.Equal("t902.jpg", TestDb.Scalar("select FGoodsImg from ProductK where FItemID = 902"));
                Assert.Equal("", TestDb.Scalar("select FGoodsImg from ProductK where FItemID = 52"));
            }
            finally
            {
                // files_LocaleImgs is static, so it is cleared for the tests that follow.
                SysVar.files_LocaleImgs = null;
                foreach (string f in new[] { Path.Combine(goods, "t901.jpg"), Path.Combine(goods, "icons", "t901.jpg"),
                    Path.Combine(locale, "t902.jpg"), Path.Combine(locale, "Temp", "t902.jpg") }) File.Delete(f);
                if (madeGoods) Directory.Delete(goods, true);
                if (madeLocale) Directory.Delete(locale, true);
            }
        }
    }
}
