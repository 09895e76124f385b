using CoreShop.Model;

namespace CoreShop.Services
{
    public partial class corecmsstoreServices : BaseServices<corecmsstore>
    {
    }
}
