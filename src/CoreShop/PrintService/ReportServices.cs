using System.Linq;
using CoreShop.Model;
using CoreShop.Services;

namespace CoreShop.PrintService
{
    /// <summary>Prints the bills of settled and pushed orders by their templates, as print tasks.</summary>
    public class ReportServices
    {
        /// <summary>Queues the order's bill of the template's type for the scheme that uses the template.</summary>
        public bool SetPrintSettlement(corecmsfoodordermaster order, corecmsprintbilltemplate template, bool preview)
        {
            long orderId = order.orderId, templateId = template.id;
            var scheme = new corecmsprintschemedetailServices().AsQueryable().Where(p => p.templateId == templateId && p.selectedFlag).First();
            var details = order.detailList ?? new corecmsfoodorderdetailServices().Query(p => p.orderId == orderId);
            return scheme != null && SignalPrintManager.Queue(scheme.printSchemeId, template.billtypeId, order.deskName, order.orderNo, details.Select(d => (d.name, d.specName, d.quantity)));
        }

        /// <summary>Labels (cup and bag stickers) need a label printer, which this POS does not drive.</summary>
        public bool SetPrintLabel(corecmsfoodordermaster order, bool preview) => false;
    }
}
