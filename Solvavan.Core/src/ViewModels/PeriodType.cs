/*
 * Time windows a statistics panel can cover; ThisMonth, as the first member, is the zero default.
 */
namespace Solvavan.Core.ViewModels
{
    using Model;
    using MvvmCross.Commands;
    using MvvmCross.Presenters.Hints;
    using PublicApi.Domain.DTOs.Statistic;
    using Services;
    using Songs;

    public enum PeriodType
    {
        ThisMonth,
        ThisWeek,
        Last24Hours,
        Last7Days,
        Last30Days,
        Last60Days,
        Last90Days
    }
}
