namespace CoreShop.Model.FromBody
{
    /// <summary>A message of the waiter app and, filled in by its handler, the reply to it:
    /// code says what is asked, status 0 = done / 1 = failed, data the request or result.</summary>
    public class FromBodyModel
    {
        public int code { get; set; }
        public string msgId { get; set; }
        public int status { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
        public int storeId { get; set; }
        public int userId { get; set; }
    }
}
