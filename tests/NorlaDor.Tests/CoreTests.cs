using System.Collections;
using System.Data;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    public class CoreTests
    {
        [Fact]
        public void GetSysParaLoadsTheSeededSettings()
        {
            TestDb.Create();
            SysClass.GetSysPara(null);

            Assert.Equal(300, SysVar.FDownBaseTime);
            Assert.Equal(3600, SysVar.FDownFileTime);
            Assert.Equal("http://127.0.0.1:8080/Interfaces/POSWebServiceEx.asmx?wsdl", SysVar.YunWebServiceUrl);
            Assert.Equal("http://127.0.0.1:8080/interfaces/POSWebServiceVip.asmx", SysVar.MemberServiceUrl);
            Assert.Equal(1L, SysVar.iUserID);
            Assert.Equal(1, SysVar.iCorpID);
            Assert.Equal(1, SysVar.iStockID);
            Assert.False(string.IsNullOrEmpty(SysVar.sSystemSign));
            // The app id is the encrypted form of three comma-joined seed values.
            Assert.Equal(KSSecurity.Security.Encrypt("1,1,123456"), SysVar.sSystemAppID);
        }

        [Fact]
        public void ZipBufferKeepsTablesColumnsAndEmptyTables()
        {
            DataSet ds = new DataSet();
            DataTable t0 = ds.Tables.Add("Table1");
            t0.Columns.Add("FItemID", typeof(long));
            t0.Columns.Add("FImageData", typeof(byte[]));
            t0.Rows.Add(7L, new byte[] { 1, 2, 3 });
            DataTable t1 = ds.Tables.Add("Table2");
            t1.Columns.Add("FLastTime", typeof(long));

            // The round trip must keep table order, column types, byte arrays and a table with no
            // rows.
            DataSet back = UnZipClass.ConvertZipBufferToDataSet(UnZipClass.ConvertDataSetToZipBuffer(ds));

            Assert.Equal(new[] { "Table1", "Table2" }, new[] { back.Tables[0].TableName, back.Tables[1].TableName });
            Assert.Equal(typeof(byte[]), back.Tables[0].Columns["FImageData"].DataType);
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])back.Tables[0].Rows[0]["FImageData"]);
            Assert.Empty(back.Tables[1].Rows);
            Assert.Equal(typeof(long), back.Tables[1].Columns["FLastTime"].DataType);
            // A buffer that is not zip data and a null buffer both give null rather than an
            // exception.
            Assert.Null(UnZipClass.ConvertZipBufferToDataSet(new byte[] { 1, 2, 3 }));
            Assert.Null(UnZipClass.ConvertZipBufferToDataSet(null));
        }

        [Fact]
        public void SelectParaSqlPutsValuesInPlaceWithoutQuotes()
        {
            TestDb.Create();
            Hashtable ht = new Hashtable();
            ht["FPosOrderNo"] = "P001";
            ht["@FCorpID"] = 12;
            // Keys work with or without @. P001 replaces '@FPosOrderNo' inside the existing
            // quotes, 12 goes in bare, and @FNote, which has no entry, becomes empty text.
            string sql = DataHelperLocal.GetSelectParaSQL("select * from t where FPosOrderNo = '@FPosOrderNo' and FCorpID = @FCorpID and FNote = @FNote", ht);
            Assert.Equal("select * from t where FPosOrderNo = 'P001' and FCorpID = 12 and FNote = ", sql);
        }

        [Fact]
        public void ConvertUnicodeGivesOnlyTheDecodedText()
        {
            // The result is only the two decoded characters, with no escape text left around them.
            Assert.Equal("中文", CommonFun.ConvertUnicode("\\u4e2d\\u6587"));
        }
    }
}
