using System;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.UI;

namespace CoreShop.Services
{
    public partial class PosRemoteServices
    {
        /// <summary>Accepts a Meituan (sourceType 2) or Eleme (3) order of the store through the
        /// admin back end; code 0 = accepted, msg its answer.</summary>
        public AdminUiCallBack ConfirmWaimaiOrder(int sourceType, corecmsstore store, long orderId, ref string msg)
        {
            try
            {
                var reply = Post("/Api/Pos/ConfirmWaimaiOrder", new { sourceType, storeId = store?.id ?? 0, orderId }, AppConstVars.sysUser?.ccessToken)
                    ?? new AdminUiCallBack { code = 1, msg = "" };
                msg = reply.msg;
                return reply;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return new AdminUiCallBack { code = 1, msg = ex.Message };
            }
        }
    }
}
