/*
 * Returns an access token, its expiry value and a refresh token.
 */
namespace PublicApi.Domain.DTOs.Authentication
{
    public class AuthenticationResponseDTO
    {
        public string AccessToken { get; set; }
        public int ExpiresIn { get; set; }
        public string RefreshToken { get; set; }
    }
}
