using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using CoreShop.Library;
using CoreShop.Model.FromBody;
using CoreShop.Model;
using CoreShop.Services;
using Newtonsoft.Json;
using NorlaDor.Interface;

namespace RestaurantExample
{
    /// <summary>Delivers waiter-app messages to the handler as the hub client would: one FromBodyModel
    /// as JSON per line of the file ("-" = the input); {orderId} stands for the order the last 103
    /// opened. Prints each message's reply; the handler also posts it to the hub. As in the front end,
    /// the user is logged in to the admin back end and the exchange record is loaded first, by the
    /// data monitor page's own methods.</summary>
    public static class Waiter
    {
        public static void Deliver(string path)
        {
            NorlaDor.SysClass.GetSysPara();
            object monitor = FormatterServices.GetUninitializedObject(typeof(NorlaDor.fpgDataMonitor));
            Call(monitor, "SetUserLogin", AppConstVars.sysUser.userName, Security.Decrypt(AppConstVars.sysUser.passWord));
            AppConstVars.sysStore = new corecmsstoreServices().GetById(AppConstVars.sysUser.storeId);
            AppConstVars.exchange = (corecmsexchange)Call(monitor, "GetCorecmsExchange");
            TextReader input = path == "-" ? Console.In : new StreamReader(path);
            string line, orderId = "0";
            while ((line = input.ReadLine()) != null)
            {
                if (line.Trim() == "") continue;
                var msg = JsonConvert.DeserializeObject<FromBodyModel>(line.Replace("{orderId}", orderId));
                bool posted = SignalClientServices.ReceiveMessage(msg);
                if (msg.code == 103 && msg.status == 0) orderId = (string)msg.data;
                Console.WriteLine((posted ? "posted " : "not posted ") + JsonConvert.SerializeObject(msg));
            }
        }

        static object Call(object page, string method, params object[] args)
        {
            return page.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, args);
        }
    }
}
