/*
 * Names a bonus and the decimal number of points it gives.
 */
namespace PublicApi.Domain.DTOs.Bonus
{
    public class BonusResponseDTO
    {
        public string BonusName { get; set; }
        public decimal Points { get; set; }
    }
}
