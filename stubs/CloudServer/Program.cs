// Stand-in for the cloud ERP web service (POSWebServiceEx / POSWebServiceVip, sysgoods POSWebService)
// and its file and update servers: a plain HttpListener program on 127.0.0.1, not the real service.
// Usage: mono CloudServer.exe [--port 8080]... [--data <dir>]
//   POST *.asmx        SOAP 1.1 document/literal calls (namespace http://tempuri.org/), any path
//   GET  /files/<p>    files under <data>/files (goods images, t_SystemUrl row 7)
//   GET  /update/<p>   files under <data>/update (<softName>/UpdateListEx.xml and the listed files)
//   POST /admin/sql    runs the posted SQL on the server's own database, answers the rows as text
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace CloudServer
{
    public class Program
    {
        const string Ns = "http://tempuri.org/";
        readonly CloudService svc;
        readonly string dataDir;
        readonly HttpListener listener = new HttpListener();

        static int Main(string[] args)
        {
            List<int> ports = new List<int>();
            string dir = "clouddata";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") ports.Add(int.Parse(args[i + 1]));
                else if (args[i] == "--data") dir = args[i + 1];
            }
            if (ports.Count == 0) ports.Add(8080);
            Program host = new Program(dir, ports.ToArray());
            Console.WriteLine("CloudServer on 127.0.0.1:" + string.Join(",", ports) + ", data " + host.dataDir);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts a server on 127.0.0.1 at the given ports, keeping its data in dir.</summary>
        public Program(string dir, params int[] ports)
        {
            dataDir = Path.GetFullPath(dir);
            svc = new CloudService(dataDir);
            foreach (int p in ports) listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        /// <summary>Runs SQL on the server's own data; the result sets as tab-separated text.</summary>
        public string AdminSql(string sql) { return svc.AdminSql(sql); }

        void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse res = ctx.Response;
            try
            {
                string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
                string lower = path.ToLowerInvariant();
                bool post = req.HttpMethod == "POST";
                if (post && lower.EndsWith(".asmx")) Soap(req, res);
                else if (post && lower == "/admin/sql")
                    Reply(res, 200, "text/plain; charset=utf-8", svc.AdminSql(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd()));
                else if (lower.StartsWith("/files/")) ServeFile(res, "files", path.Substring(7));
                else if (lower.StartsWith("/update/")) ServeFile(res, "update", path.Substring(8));
                else Reply(res, 404, "text/plain", "not found");
            }
            catch (Exception ex)
            {
                Console.WriteLine(req.Url + ": " + ex.Message);
                try { Reply(res, 500, "text/plain; charset=utf-8", ex.Message); } catch { }
            }
        }

        void ServeFile(HttpListenerResponse res, string folder, string rel)
        {
            string root = Path.GetFullPath(Path.Combine(dataDir, folder)) + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(Path.Combine(root, rel.Replace('\\', '/')));
            if (!file.StartsWith(root) || !File.Exists(file)) { Reply(res, 404, "text/plain", "not found"); return; }
            Reply(res, 200, "application/octet-stream", File.ReadAllBytes(file));
        }

        void Soap(HttpListenerRequest req, HttpListenerResponse res)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(req.InputStream);
            XmlElement op = null;
            // The operation is taken from the first element inside the Body, whatever the URL
            // path, and the SOAPAction header is never read, whereas ASP.NET .asmx services route
            // by that header by default.
            foreach (XmlNode body in doc.DocumentElement.ChildNodes)
                if (body.LocalName == "Body")
                    foreach (XmlNode n in body.ChildNodes)
                        if (op == null && n is XmlElement) op = (XmlElement)n;
            if (op == null) throw new InvalidOperationException("no SOAP body");

            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (XmlNode n in op.ChildNodes)
                if (n is XmlElement) args[n.LocalName] = n.InnerText;

            string xml;
            int status = 200;
            try
            {
                object result;
                lock (svc) result = svc.Call(op.LocalName, args);
                string name = op.LocalName;
                xml = "<" + name + "Response xmlns=\"" + Ns + "\">"
                    + (result == null ? "" : "<" + name + "Result>" + Format(result) + "</" + name + "Result>")
                    + "</" + name + "Response>";
            }
            catch (Exception ex)
            {
                Console.WriteLine(op.LocalName + ": " + ex);
                status = 500;
                xml = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message)
                    + "</faultstring></soap:Fault>";
            }
            Reply(res, status, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\""
                + " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + xml + "</soap:Body></soap:Envelope>");
        }

        static string Format(object o)
        {
            if (o is byte[]) return Convert.ToBase64String((byte[])o);
            if (o is bool) return (bool)o ? "true" : "false";
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        static void Reply(HttpListenerResponse res, int status, string type, string text)
        {
            Reply(res, status, type, Encoding.UTF8.GetBytes(text));
        }

        static void Reply(HttpListenerResponse res, int status, string type, byte[] data)
        {
            res.StatusCode = status;
            res.ContentType = type;
            res.ContentLength64 = data.Length;
            res.OutputStream.Write(data, 0, data.Length);
            res.OutputStream.Close();
        }
    }
}
