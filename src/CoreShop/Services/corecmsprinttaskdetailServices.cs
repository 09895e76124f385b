using System;
using System.Collections.Generic;
using System.Linq;
using CoreShop.Library;
using CoreShop.Model;
using NorlaDor;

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

        /// <summary>The print scheme of this POS (set.ini SystemPara/printscheme_id).</summary>
        public static int CurrentScheme() => CommFunc.ConvertToInt32(IniFiles.ReadIniData("SystemPara", "printscheme_id"));

        /// <summary>The table of an open order with its shared-table number; "" when there is none.</summary>
        public static string DeskName(corecmsfoodorderingmaster master)
        {
            var desk = master == null ? null : new corecmsfooddeskServices().GetById(master.deskId);
            return desk == null ? "" : CommFunc.FormatDeskSpellNumber(desk.name, master.number);
        }

        /// <summary>A task waiting to be printed by the scheme.</summary>
        public corecmsprinttaskdetail NewTask(int schemeId, int billtypeId, long batchId, string deskName, string orderNo, string name, string specName, decimal quantity)
        {
            var scheme = new corecmsprintschemedetailServices().AsQueryable().Where(p => p.printSchemeId == schemeId).First();
            return new corecmsprinttaskdetail
            {
                printSchemeId = schemeId, printschemeName = scheme?.printschemeName, billtypeId = billtypeId, batchId = batchId, deskName = deskName,
                orderNo = orderNo, name = name, specName = specName, number = quantity.ToString("0.##"), createTime = DateTime.Now,
                printStatus = (int)GlobalEnumVars.PrintStatus.WaitingforPrinting
            };
        }

        /// <summary>Queues one task of billtypeId per line of the open order.</summary>
        public bool SavePrintTask(List<corecmsfoodordering> lines, corecmsfoodorderingmaster master, int billtypeId, long batchId)
        {
            string deskName = DeskName(master);
            return lines.Count > 0 && InsertRange(lines.Select(l => NewTask(CurrentScheme(), billtypeId, batchId, deskName, master?.orderNo, l.name, l.specName, l.quantity)).ToList());
        }
    }
}
