/*
 * Carries a grant type with either a refresh token or a login and password.
 */
namespace PublicApi.Domain.DTOs.Authentication
{
    public class AuthenticationRequestDTO
    {
        public string GrantType { get; set; }
        public string RefreshToken { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
    }
}
