using CoreShop.Model;
using CoreShop.Services;

namespace CoreShop.Library
{
    public class PaymentUtil
    {
        /// <summary>Takes the payment: paymentCode "balance" is charged to the member's balance,
        /// which must cover it; other payments (cash, cards) are taken at the counter.</summary>
        public bool SetPayment(corecmsfoodorderpayment payment, corecmsuser member, ref string msg)
        {
            if (payment.paymentCode != "balance") return true;
            if (member == null || member.balance < payment.amount)
            {
                msg = member == null ? "非会员不能使用余额支付" : "会员余额不足";
                return false;
            }
            member.balance -= payment.amount;
            return new corecmsuserServices().Update(a => new corecmsuser { balance = member.balance }, a => a.id == member.id);
        }
    }
}
