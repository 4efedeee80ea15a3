/*
 * Gathers a balance, a level, a VPN flag, a client message and update details, plus one
 * today-duration entry per platform.
 */
using System.Collections.Generic;

namespace PublicApi.Domain.DTOs.Main
{
    public class MainInfoViewDTO
    {
        public MainInfoViewDTO()
        {
            // The list starts empty so readers and serializers never see null unless the setter
            // assigns it.
            PlatfromTodayDurations = new List<PlatfromTodayDurationDTO>();
        }
        public decimal TotalBalance { get; set; }
        public int Level { get; set; }
        public bool IsVpn { get; set; }
        public string ClientMessage { get; set; }
        public string NewVersionUrl { get; set; }
        public bool ForceUpdate { get; set; }
        public List<PlatfromTodayDurationDTO> PlatfromTodayDurations { get; set; }
    }
}
