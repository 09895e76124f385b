/*
 * A SOAP client proxy for the cloud back end. Each method names its operation, puts its arguments
 * in parameter order into an object array, calls SoapHttpClientProtocol.Invoke, and casts the
 * first returned value to its own return type. No Url is set in this class, so the caller must set
 * it before the first call. Ten of the thirteen operations send a byte array plus a sign string.
 * Ten return a byte array, two return an int, and one returns a bool.
 */
using System.Web.Services;
using System.Web.Services.Protocols;

namespace NorlaDor.YunWebService
{
    /// <summary>
    /// 云后台WebService客户端代理(SOAP 1.1 document/literal, 命名空间 http://tempuri.org/)
    /// </summary>
    [WebServiceBinding(Name = "POSWebServiceExSoap", Namespace = Ns)]
    public class POSWebServiceEx : SoapHttpClientProtocol
    {
        /// <summary>
        /// The same value is used as the prefix of each SOAPAction header and as the namespace of
        /// the request and response elements. All three must match what the service expects.
        /// </summary>
        private const string Ns = "http://tempuri.org/";

        /// <summary>
        /// The first argument becomes the SOAPAction header: Ns followed by the operation name.
        /// </summary>
        [SoapDocumentMethod(Ns + "GetPosDataSet", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] GetPosDataSet(string xml, string sign)
        {
            // Invoke finds the method's SOAP metadata by this string, so the string must equal the
            // C# method's own name. Element 0 of the result is the return value.
            return (byte[])Invoke("GetPosDataSet", new object[] { xml, sign })[0];
        }

        [SoapDocumentMethod(Ns + "GetPosBaseInfoEx", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] GetPosBaseInfoEx(byte[] zipDs, string sign)
        {
            return (byte[])Invoke("GetPosBaseInfoEx", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "GetPosBaseInfoEx_MemberAmt", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] GetPosBaseInfoEx_MemberAmt(byte[] zipDs, string sign)
        {
            return (byte[])Invoke("GetPosBaseInfoEx_MemberAmt", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "GetUpPosDataOff", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] GetUpPosDataOff(byte[] zipDs, string sign)
        {
            return (byte[])Invoke("GetUpPosDataOff", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "DepositeRefund", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] DepositeRefund(byte[] zipDs, string sign)
        {
            return (byte[])Invoke("DepositeRefund", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "GetEndTime", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] GetEndTime(string sign)
        {
            return (byte[])Invoke("GetEndTime", new object[] { sign })[0];
        }

        [SoapDocumentMethod(Ns + "SetPOSClassData", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] SetPOSClassData(byte[] zipDs, string sign)
        {
            return (byte[])Invoke("SetPOSClassData", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "SetPOSBillData", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int SetPOSBillData(byte[] zipDs, string sign)
        {
            // The result is unboxed to int, so the service's reply must carry an int value for the
            // cast to succeed.
            return (int)Invoke("SetPOSBillData", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "SetPOSClassOffWord", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] SetPOSClassOffWord(byte[] zipDs, string sign)
        {
            return (byte[])Invoke("SetPOSClassOffWord", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "GetTimeDetail", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] GetTimeDetail(byte[] zipDs, string sign)
        {
            return (byte[])Invoke("GetTimeDetail", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "GetDepositeOff", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public byte[] GetDepositeOff(byte[] zipDs, string sign)
        {
            return (byte[])Invoke("GetDepositeOff", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "SetBatchDepositeOrder", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int SetBatchDepositeOrder(byte[] zipDs, string sign)
        {
            // Like SetPOSBillData, this returns an int rather than a byte array.
            return (int)Invoke("SetBatchDepositeOrder", new object[] { zipDs, sign })[0];
        }

        [SoapDocumentMethod(Ns + "SetGoodsImgFile", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public bool SetGoodsImgFile(byte[] fileBytes, string json)
        {
            return (bool)Invoke("SetGoodsImgFile", new object[] { fileBytes, json })[0];
        }
    }
}
