// Stand-in for the local AI goods-recognition HTTP service that craft_cata's start_service
// brings up (frmMain.url, http://127.0.0.1:17339). Answers GET /config (a JSON object),
// /register (JSON with the string deviceId, taken from /etc/machine-id or the host name; with
// --no-device the reply has no deviceId) and /camera-images (camera.png beside this program,
// a blank placeholder picture). Usage: mono AiService.exe [port] [--no-device]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

class AiService
{
    static void Main(string[] args)
    {
        int port = args.Where(a => !a.StartsWith("--")).Select(int.Parse).DefaultIfEmpty(17339).First();
        bool noDevice = args.Contains("--no-device");
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        while (true)
        {
            var ctx = listener.GetContext();
            byte[] body;
            string type = "application/json";
            switch (ctx.Request.Url.AbsolutePath.TrimEnd('/'))
            {
                case "/config":
                    body = Encoding.UTF8.GetBytes("{\"port\":" + port + ",\"cameras\":1,\"registered\":" + (noDevice ? "false" : "true") + "}");
                    break;
                case "/register":
                    body = Encoding.UTF8.GetBytes(noDevice ? "{\"status\":\"unregistered\"}" : "{\"deviceId\":\"" + id + "\"}");
                    break;
                case "/camera-images":
                    body = File.ReadAllBytes(Path.Combine(dir, "camera.png"));
                    type = "image/png";
                    break;
                default:
                    ctx.Response.StatusCode = 404;
                    body = new byte[0];
                    break;
            }
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
