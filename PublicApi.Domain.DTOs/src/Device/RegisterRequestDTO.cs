/*
 * Carries a single Android identifier string for a register request.
 */
namespace PublicApi.Domain.DTOs.Device
{
    public class RegisterRequestDTO
    {
        public string AndroidId { get; set; }
    }
}
