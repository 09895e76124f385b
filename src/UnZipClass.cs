/*
 * Converts a DataSet to GZip-compressed XML bytes and back. The schema is written into the stream,
 * so reading rebuilds the tables and column types without a separate definition.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;

namespace NorlaDor
{
    /// <summary>
    /// DataSet与压缩字节互转(XML含架构,GZip压缩),保留表顺序、表名、列类型及空表
    /// </summary>
    public static class UnZipClass
    {
        public static byte[] ConvertDataSetToZipBuffer(DataSet ds)
        {
            if (ds == null) return null;
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
                {
                    ds.WriteXml(zip, XmlWriteMode.WriteSchema);
                }
                return ms.ToArray();
            }
        }

        public static DataSet ConvertZipBufferToDataSet(byte[] buffer)
        {
            // Null or empty input gives null. So does any input that is not valid gzip or DataSet
            // XML, because the catch below turns the exception into null. Callers must check for
            // null.
            if (buffer == null || buffer.Length == 0) return null;
            try
            {
                using (GZipStream zip = new GZipStream(new MemoryStream(buffer), CompressionMode.Decompress))
                {
                    DataSet ds = new DataSet();
                    ds.ReadXml(zip, XmlReadMode.ReadSchema);
                    return ds;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
