namespace CoreShop.Library
{
    /// <summary>State of a settled order (corecmsfoodordermaster.status).</summary>
    public enum OrderStatus
    {
        已取消 = 5,
        同步到平台 = 6,
    }
}
