/*
 * Shows a username, email, payout accounts for PayPal, Bitcoin and Ethereum, a country and the
 * referrer's name.
 */
namespace PublicApi.Domain.DTOs.Profile
{
    public class ProfileInfoViewDTO
    {
        public string Username { get; set; }
        public string Email { get; set; }      
        public string PayPalAccount { get; set; }  
        public string BitcoinAddress { get; set; }  
        public string EthereumAddress { get; set; }  
        public string Country { get; set; }
        public string ReferrerName { get; set; }
    }
}
