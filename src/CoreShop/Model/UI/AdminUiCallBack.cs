namespace CoreShop.Model.UI
{
    /// <summary>The reply of the admin back end: code 0 = done, 200 = token refused (log in again).</summary>
    public class AdminUiCallBack
    {
        public int code { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
        public object otherData { get; set; }
    }
}
