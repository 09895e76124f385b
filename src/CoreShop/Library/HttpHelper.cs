using System.IO;
using System.Net;
using System.Text;

namespace CoreShop.Library
{
    public static class HttpHelper
    {
        /// <summary>POSTs json to url and returns the reply's body.</summary>
        public static string httpPost(string url, string json)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/json; charset=utf-8";
            req.Timeout = 10000;
            byte[] body = Encoding.UTF8.GetBytes(json);
            using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
            using (var resp = req.GetResponse())
            using (var r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                return r.ReadToEnd();
        }
    }
}
