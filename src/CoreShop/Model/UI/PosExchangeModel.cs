/*
 * A plain carrier with no logic. storeId names the store, and every other member is one data set's
 * modifyTime mark.
 */
namespace CoreShop.Model.UI
{
    /// <summary>One timestamp per data set downloaded from the admin back end: the newest
    /// modifyTime a POS holds, or that the server has.</summary>
    public class PosExchangeModel
    {
        public int storeId { get; set; }
        /// <summary>
        /// Each mark is a long in the units of the data sets' modifyTime; a new instance holds 0 in
        /// each.
        /// </summary>
        public long foodCategory { get; set; }
        public long food { get; set; }
        public long deskCategory { get; set; }
        public long desk { get; set; }
        public long foodSpec { get; set; }
        public long foodSoldout { get; set; }
        public long feedCategory { get; set; }
        public long foodFeed { get; set; }
        public long foodDetailFeed { get; set; }
        public long foodTaskCategory { get; set; }
        public long foodTask { get; set; }
        public long foodDetailTask { get; set; }
        public long foodPack { get; set; }
        public long foodPackDetail { get; set; }
        public long userCategory { get; set; }
        public long user { get; set; }
        public long userDepositrules { get; set; }
        public long userGrade { get; set; }
        public long foodTag { get; set; }
        /// <summary>
        /// order is the only nullable mark, so it can stay unset instead of defaulting to 0 like
        /// the rest.
        /// </summary>
        public long? order { get; set; }
        public long role { get; set; }
        public long deskFee { get; set; }
        public long screen { get; set; }
        public long discountrules { get; set; }
        public long department { get; set; }
        public long userIntegralRules { get; set; }
        public long sysUser { get; set; }
        public long foodGroup { get; set; }
        public long foodDetailGroup { get; set; }
        public long store { get; set; }
    }
}
