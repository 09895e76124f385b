using System.IO;
using System.Net;
using System.Text;

namespace CoreShop.Model.Utils
{
    /// <summary>POSTs to the admin back end and to the platform; the reply body as text, also for
    /// an HTTP error status. A failed connection throws.</summary>
    public static class HttpUtil
    {
        public static int Timeout = 15000;

        /// <summary>Posts body as it is (text).</summary>
        public static string httpPost1(string url, string body)
        {
            return Post(url, body, "text/plain; charset=utf-8", null);
        }

        /// <summary>Posts a JSON body with the login token as bearer.</summary>
        public static string httpPost2(string url, string body, string token)
        {
            return Post(url, body, "application/json; charset=utf-8", token);
        }

        private static string Post(string url, string body, string contentType, string token)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = contentType;
            req.Timeout = Timeout;
            if (!string.IsNullOrEmpty(token)) req.Headers["Authorization"] = "Bearer " + token;
            byte[] bs = Encoding.UTF8.GetBytes(body ?? "");
            using (var s = req.GetRequestStream()) s.Write(bs, 0, bs.Length);
            try
            {
                using (var resp = (HttpWebResponse)req.GetResponse()) return Read(resp);
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var resp = (HttpWebResponse)ex.Response) return Read(resp);
            }
        }

        private static string Read(HttpWebResponse resp)
        {
            using (var r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8)) return r.ReadToEnd();
        }
    }
}
