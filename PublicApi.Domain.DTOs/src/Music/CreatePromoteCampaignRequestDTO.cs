/*
 * Picks a track id and a tariff plan id, plus a payment source string.
 */
namespace PublicApi.Domain.DTOs.Music
{
    public class CreatePromoteCampaignRequestDTO
    {
        public int ArtistStreamedTrackId { get; set; }
        public int PromoteTariffPlanId { get; set; }
        public string SourceOfPayment { get; set; }
    }
}
