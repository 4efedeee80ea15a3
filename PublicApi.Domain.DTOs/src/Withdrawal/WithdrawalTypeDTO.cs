/*
 * Pairs a payment system title with a money amount and its point value.
 */
namespace PublicApi.Domain.DTOs.Withdrawal
{
    public class WithdrawalTypeDTO
    {
        public string PaymentSystemTitle { get; set; }
        public decimal Amount { get; set; }
        public decimal Points { get; set; }
    }
}
