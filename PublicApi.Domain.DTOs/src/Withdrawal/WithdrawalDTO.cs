/*
 * Describes one withdrawal: its UTC date, payment system, amount, status, and status text with a
 * visibility flag.
 */
using System;
using System.Globalization;

namespace PublicApi.Domain.DTOs.Withdrawal
{
    public class WithdrawalDTO
    {
        public DateTime UtcDate { get; set; }
        public string PaymentSystemTitle { get; set; }
        public decimal Amount { get; set; }
        public string Status { get; set; }
        public CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Reading this needs CurrentCulture set, since a null culture throws; it formats with that
        /// culture's short date pattern.
        /// </summary>
        public string UtcDateFormatted => UtcDate.ToString(CurrentCulture.DateTimeFormat.ShortDatePattern, CurrentCulture);
        public string StatusText { get; set; }
        public bool IsVisibleStatusText { get; set; }
    }
}
