using System.Collections.Generic;
using CoreShop.Model;

namespace CoreShop.Services
{
    public class corecmsprinttaskdetailServices : BaseServices<corecmsprinttaskdetail>
    {
        /// <summary>One page (1-based) of the print tasks in printStatus, newest first; a keyword
        /// (dish name, table or order number, as the page's search box says) narrows them.
        /// totalCount returns the number of matches on all pages.</summary>
        public List<corecmsprinttaskdetail> QueryPageAsync(ref int totalCount, int pageIndex, int pageSize, int printStatus, string keyword)
        {
            keyword = (keyword ?? "").Trim();
            return QueryPage(p => p.printStatus == printStatus
                && (keyword == "" || p.name.Contains(keyword) || p.deskName.Contains(keyword) || p.orderNo.Contains(keyword)),
                "createTime DESC, id DESC", pageIndex, pageSize, ref totalCount);
        }
    }
}
