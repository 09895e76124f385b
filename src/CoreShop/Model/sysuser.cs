namespace CoreShop.Model
{
    /// <summary>A system user (cashier) of the store; AppConstVars.sysUser is the logged-in one.</summary>
    public class sysuser
    {
        public int id { get; set; }
        public string userName { get; set; }
        public string passWord { get; set; }
        public int storeId { get; set; }
        public int corpId { get; set; }
        public int channel { get; set; }
        public string ccessToken { get; set; }
        public string corehubUrl { get; set; }
    }
}
