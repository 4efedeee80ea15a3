/*
 * Holds a username, PayPal, Bitcoin and Ethereum payout details, and a referral code.
 */
namespace PublicApi.Domain.DTOs.Profile
{
    public class ProfileDTO
    {
        public string Username { get; set; }
        public string PayPalAccount { get; set; }  
        public string BitcoinAddress { get; set; }  
        public string EthereumAddress { get; set; }
        public string ReferralCode { get; set; }
    }
}
