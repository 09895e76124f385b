using System.Collections.Generic;
using System.Linq;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.FromBody;
using CoreShop.Model.UI;

namespace CoreShop.Services
{
    /// <summary>The lists and the login of the waiter app.</summary>
    public class SignalDataServices
    {
        /// <summary>Foods of the category (0 = all) whose name holds name.</summary>
        public List<FoodInfoModel> GetFoodList(FoodReqModel req)
        {
            long typeId = req?.foodTypeId ?? 0;
            string name = req?.name ?? "";
            return new BaseServices<corecmsfood>().Query(p => p.isDelete == false && (typeId == 0 || p.foodTypeId == typeId) && (name == "" || p.name.Contains(name)))
                .Select(f => new FoodInfoModel { id = f.id, foodTypeId = f.foodTypeId, name = f.name, code = f.code, price = f.price, unit = f.unit, isPack = f.isPack }).ToList();
        }

        public List<FoodTypeModel> GetFoodCategoryList() =>
            new BaseServices<corecmsfoodcategory>().Query(null).OrderBy(p => p.sort).Select(c => new FoodTypeModel { id = c.id, name = c.name }).ToList();

        public List<corecmsfoodspec> GetFoodSpecList(long foodId) => new BaseServices<corecmsfoodspec>().Query(p => p.foodId == foodId && p.isDelete == false);

        /// <summary>The print schemes, which the app offers as printers.</summary>
        public List<DatabaseModel> GetPrinterList() =>
            new corecmsprintschemedetailServices().Query(null).GroupBy(p => p.printSchemeId).Select(g => new DatabaseModel { id = g.Key, name = g.First().printschemeName }).ToList();

        /// <summary>Tables without an open order.</summary>
        public List<corecmsfooddesk> GetDeskEmptyList()
        {
            var used = new corecmsfoodorderingmasterServices().Query(null).Select(p => p.deskId).ToList();
            return new corecmsfooddeskServices().Query(p => !used.Contains(p.id));
        }

        public List<corecmsfooddeskcategory> GetDeskCategoryList() => new BaseServices<corecmsfooddeskcategory>().Query(null);

        /// <summary>The open orders with their tables, of a table category (0 = all), only shared
        /// tables (type 1), of one table (id, 0 = all).</summary>
        public List<object> GetDeskInUseList(long categoryId, int type, long id)
        {
            var desks = new corecmsfooddeskServices().Query(p => (categoryId == 0 || p.categoryId == categoryId) && (id == 0 || p.id == id)).ToDictionary(p => p.id);
            return new corecmsfoodorderingmasterServices().Query(p => type != 1 || p.isSpell).Where(p => desks.ContainsKey(p.deskId))
                .Select(m => (object)new { m.orderId, m.deskId, deskName = CommFunc.FormatDeskSpellNumber(desks[m.deskId].name, m.number), desks[m.deskId].categoryId, m.person, m.number, m.userId, m.sumAllAmount, m.createTime }).ToList();
        }

        /// <summary>The system user with that name and (encrypted) password; null when there is none.</summary>
        public sysuser OnLogin(UserRequestModel req) =>
            new BaseServices<sysuser>().Query(p => p.userName == req.userName && p.passWord == req.password).FirstOrDefault();
    }
}
