using System;
using System.Linq;
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.FromBody;

namespace CoreShop.Services
{
    public partial class sysuserServices : BaseServices<sysuser>
    {
        /// <summary>The user who logged in last on this POS; null when nobody has.</summary>
        public sysuser GetLoginUser()
        {
            int total = 0;
            return QueryPage(p => p.loginTime != null, "loginTime DESC", 1, 1, ref total).FirstOrDefault();
        }

        /// <summary>Takes the token of a login into user, stores the user as the one logged in on
        /// this POS and makes it AppConstVars.sysUser.</summary>
        public void SetLoginData(ref sysuser user, LoginData data)
        {
            user.ccessToken = data.token;
            user.loginTime = DateTime.Now;
            if (GetById(user.id) == null) Insert(user);
            else Update(user);
            AppConstVars.sysUser = user;
        }
    }
}
