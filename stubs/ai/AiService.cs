// Stand-in for the local AI goods-recognition HTTP service that craft_cata's start_service
// brings up (frmMain.url, http://127.0.0.1:17339). Answers GET /config (a JSON object),
// /register (the engine's activation, always refused: deviceId null) and /camera-images
// (camera.png beside this program, a blank placeholder picture). Usage: mono AiService.exe [port]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

class AiService
{
    static void Main(string[] args)
    {
        int port = args.Select(int.Parse).DefaultIfEmpty(17339).First();
        string dir = AppDomain.CurrentDomain.BaseDirectory;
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
                    body = Encoding.UTF8.GetBytes("{\"port\":" + port + ",\"cameras\":1,\"registered\":false}");
                    break;
                case "/register":
                    body = Encoding.UTF8.GetBytes("{\"deviceId\":null}");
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
