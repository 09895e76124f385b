using System.Threading;
using CoreShop.Model;

namespace CoreShop.Library
{
    /// <summary>State shared by the restaurant pages: settings, the logged-in user and store, and
    /// the locks that keep the sync passes apart.</summary>
    public static class AppConstVars
    {
        public static corecmssystemsetup systemsetup;
        public static sysuser sysUser;
        public static corecmsstore sysStore;
        public static corecmsexchange exchange;

        public static Mutex mut_DownLoad = new Mutex();
        public static Mutex mut_UpLoad = new Mutex();
        public static Mutex mut_Interface = new Mutex();
    }
}
