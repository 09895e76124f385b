using CoreShop.Model.Utils;

namespace CoreShop.Library
{
    public static class HttpHelper
    {
        /// <summary>POSTs json to url and returns the reply's body.</summary>
        public static string httpPost(string url, string json) => HttpUtil.httpPost2(url, json, null);
    }
}
