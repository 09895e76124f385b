using System.Linq;
using CoreShop.Model;

namespace CoreShop.Services
{
    public partial class corecmssystemsetupServices : BaseServices<corecmssystemsetup>
    {
        /// <summary>The settings row; null when there is none.</summary>
        public corecmssystemsetup SelectDataFirst()
        {
            return Query(null).FirstOrDefault();
        }
    }
}
