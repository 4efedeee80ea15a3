/*
 * Holds a referral code and link with the users who used it.
 */
using System.Collections.Generic;

namespace PublicApi.Domain.DTOs.Referral
{
    public class ReferralInfoViewDTO
    {
        /// <summary>
        /// The user list starts empty, so an empty result needs no null handling.
        /// </summary>
        public ReferralInfoViewDTO()
        {
            ReferralUsers = new List<ReferralUserDTO>();
        }
        public string ReferralCode { get; set; }
        public string ReferralLink { get; set; }
        public List<ReferralUserDTO> ReferralUsers { get; set; }
    }
}
