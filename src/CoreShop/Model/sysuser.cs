using System;

namespace CoreShop.Model
{
    /// <summary>A system user (cashier) of the store; AppConstVars.sysUser is the logged-in one.</summary>
    public partial class sysuser
    {
        public int id { get; set; }
        public string userName { get; set; }
        /// <summary>Kept encrypted (Security.Encrypt).</summary>
        public string passWord { get; set; }
        public int storeId { get; set; }
        public int corpId { get; set; }
        /// <summary>The hub's port.</summary>
        public int channel { get; set; }
        public string ccessToken { get; set; }
        public string corehubUrl { get; set; }
        /// <summary>When the user last logged in on this POS; the latest one is the logged-in user.</summary>
        public DateTime? loginTime { get; set; }
    }
}
