/*
 * Holds a referred user's name, code activation date and level flag.
 */
using System;
using System.Globalization;

namespace PublicApi.Domain.DTOs.Referral
{
    public class ReferralUserDTO
    {
        public string Username { get; set; }
        public DateTime CodeActiveDate { get; set; }
        public bool ObtainedLevel { get; set; }
        public CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// CurrentCulture must be set first, since a null culture throws; en-US gives M/d/yyyy
        /// dates.
        /// </summary>
        public string CodeActiveDateFormatted => CodeActiveDate.ToString(CurrentCulture.DateTimeFormat.ShortDatePattern, CurrentCulture);
    }
}
