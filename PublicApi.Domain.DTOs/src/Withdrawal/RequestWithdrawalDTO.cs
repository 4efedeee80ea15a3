/*
 * Names a payment system and the decimal amount to withdraw.
 */
namespace PublicApi.Domain.DTOs.Withdrawal
{
    public class RequestWithdrawalDTO
    {
        public string PaymentSystemTitle { get; set; }
        public decimal Amount { get; set; }
    }
}
