/*
 * Carries the referrer's username.
 */
namespace PublicApi.Domain.DTOs.Referral
{
    public class ReferrerDTO
    {
        public string Username { get; set; }
    }
}
