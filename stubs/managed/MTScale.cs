// Stand-in for the Mettler-Toledo scale library MTScale (BillXml builds the transfer
// documents, MTscale sends them), with only the members SysGoodsScale.SendToScales_TLD calls.
// No scale is contacted: SendScale appends the built document to the scale log (the file
// named by SCALE_STUB_LOG, default scales.log) and CheckResult then reports "1" (sent).
using System;
using System.Data;
using System.IO;
using System.Xml;

namespace MTScale
{
    public static class BillXml
    {
        internal static XmlDocument Doc;
        internal static string Result = "0";

        static XmlElement Add(string name)
        {
            XmlElement e = Doc.CreateElement(name);
            Doc.DocumentElement.AppendChild(e);
            return e;
        }

        public static void CreateTaskXml()
        {
            Doc = new XmlDocument();
            Doc.AppendChild(Doc.CreateElement("Task"));
            Result = "0";
        }

        public static void CreateDeviceXml(string ip, string port, string type, string id, string count)
        {
            XmlElement e = Add("Device");
            e.SetAttribute("IP", ip);
            e.SetAttribute("Port", port);
            e.SetAttribute("Type", type);
            e.SetAttribute("ID", id);
            e.SetAttribute("Count", count);
        }

        public static void CreateCommandXml()
        {
            Add("Command").SetAttribute("Name", "DownloadPLU");
        }

        public static void CreateDataXml(DataTable dt)
        {
            XmlElement data = Add("Data");
            foreach (DataRow dr in dt.Rows)
            {
                XmlElement plu = Doc.CreateElement("PLU");
                foreach (DataColumn c in dt.Columns) plu.SetAttribute(c.ColumnName, Convert.ToString(dr[c]));
                data.AppendChild(plu);
            }
        }

        public static string CheckResult()
        {
            return Result;
        }
    }

    public static class MTscale
    {
        public static void SendScale()
        {
            string log = Environment.GetEnvironmentVariable("SCALE_STUB_LOG");
            File.AppendAllText(string.IsNullOrEmpty(log) ? "scales.log" : log, "MT " + BillXml.Doc.OuterXml + "\n");
            BillXml.Result = "1";
        }
    }
}
