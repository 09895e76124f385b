/*
 * A bill layout; ReportServices queues an order's bill of its billtypeId for the selected scheme
 * detail that uses it.
 */
namespace CoreShop.Model
{
    /// <summary>A bill template.</summary>
    public class corecmsprintbilltemplate
    {
        public long id { get; set; }
        public int billtypeId { get; set; }
        public string name { get; set; }
        public string content { get; set; }
    }
}
