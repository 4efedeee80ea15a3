/*
 * Describes a tariff plan: title, platform, description, icon, listening count, point price and
 * USD cost.
 */
namespace PublicApi.Domain.DTOs.PromoteTariffPlan
{
    public class PromoteTariffPlanDTO
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string PlatformTitle { get; set; }
        public string Description { get; set; }
        public string IconUri { get; set; }
        public int ListeningCount { get; set; }
        public decimal Points { get; set; }
        public decimal CostUsd { get; set; }
    }
}
