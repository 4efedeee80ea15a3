/*
 * Carries one referral code string in a request.
 */
namespace PublicApi.Domain.DTOs.Referral
{
    public class ReferralCodeRequestDTO
    {
        public string ReferralCode { get; set; }
    }
}
