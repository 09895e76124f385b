/*
 * A SOAP client proxy for the goods-image service. Unlike the cloud proxy, it sets its own
 * endpoint: the constructor reads it from the appSettings of the program's .config file. Each
 * method passes its arguments in parameter order to Invoke and casts the first returned value.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace NorlaDor.sysgoods
{
    /// <summary>
    /// 商品图片WebService客户端代理(SOAP 1.1 document/literal, 命名空间 http://tempuri.org/);
    /// 地址取自程序.config的appSettings(NorlaDor_sysgoods_POSWebService)
    /// </summary>
    [WebServiceBinding(Name = "POSWebServiceSoap", Namespace = Ns)]
    public class POSWebService : SoapHttpClientProtocol
    {
        private const string Ns = "http://tempuri.org/";

        public POSWebService()
        {
            // AppSettings gives null when the key is absent, so a missing entry leaves no usable
            // address.
            Url = ConfigurationManager.AppSettings["NorlaDor_sysgoods_POSWebService"];
        }

        [SoapDocumentMethod(Ns + "SetGoodImg", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public long SetGoodImg(byte[] zipDs)
        {
            // The result is unboxed straight to long.
            return (long)Invoke("SetGoodImg", new object[] { zipDs })[0];
        }

        [SoapDocumentMethod(Ns + "GetGoodImgList", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] GetGoodImgList(int corpId, int beginId, int lastTime, int pageIndex)
        {
            // The four ints are sent in this order as separate SOAP elements.
            return (byte[])Invoke("GetGoodImgList", new object[] { corpId, beginId, lastTime, pageIndex })[0];
        }
    }
}
