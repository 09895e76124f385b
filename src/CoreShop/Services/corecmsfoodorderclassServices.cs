/*
 * Reads the shift records whose isUpload flag is false through the Query helper inherited from
 * BaseServices.
 */
using System.Collections.Generic;
using CoreShop.Model;

namespace CoreShop.Services
{
    public partial class corecmsfoodorderclassServices : BaseServices<corecmsfoodorderclass>
    {
        /// <summary>The shifts not yet uploaded.</summary>
        public List<corecmsfoodorderclass> QueryUpdataOrderClass()
        {
            return Query(p => p.isUpload == false);
        }
    }
}
