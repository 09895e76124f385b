using System.Collections.Generic;

namespace CoreShop.Model.UI
{
    /// <summary>A food as the waiter app lists it.</summary>
    public class FoodInfoModel
    {
        public long id { get; set; }
        public long foodTypeId { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        public decimal price { get; set; }
        public string unit { get; set; }
        public bool isPack { get; set; }
    }

    /// <summary>A food category with its foods.</summary>
    public class FoodTypeModel
    {
        public long id { get; set; }
        public string name { get; set; }
        public List<FoodInfoModel> foodList { get; set; }
    }

    /// <summary>A bill to print: the order and the print scheme (printerId) that prints it.</summary>
    public class PrintBillModel
    {
        public int printerId { get; set; }
        public long orderId { get; set; }
        public int billType { get; set; }
        public int userId { get; set; }
    }

    /// <summary>A discount: type 1 = value percent of the price, 2 = value off the price.</summary>
    public class DicountInfo
    {
        public int type { get; set; }
        public decimal value { get; set; }
        public string desc { get; set; }

        public DicountInfo(int type, decimal value, string desc)
        {
            this.type = type;
            this.value = value;
            this.desc = desc;
        }
    }

    /// <summary>The result of saving pushed orders: status 0 = saved.</summary>
    public class ResultModel
    {
        public int status { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }
}
