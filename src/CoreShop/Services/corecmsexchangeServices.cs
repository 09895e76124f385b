using CoreShop.Model;

namespace CoreShop.Services
{
    public partial class corecmsexchangeServices : BaseServices<corecmsexchange>
    {
    }
}
