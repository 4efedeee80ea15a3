/*
 * Returns two key strings and an auth code from a register call.
 */
namespace PublicApi.Domain.DTOs.Device
{
    public class RegisterResponseDTO
    {
        public string EncryptRequestKey { get; set; }
        public string DecryptResponseKey { get; set; }

        public string AuthCode { get; set; }
    }
}
