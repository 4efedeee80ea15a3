/*
 * Carries a new password and its repeated entry for comparison.
 */
namespace PublicApi.Domain.DTOs.Authentication
{
    public class ChangePasswordRequestDTO
    {
        public string NewPassword { get; set; }
        public string RepeatNewPassword { get; set; }
    }
}
