/*
 * Periods a leaderboard ranking can be requested for; ThisMonth, as the first member, is the zero
 * default.
 */
namespace Solvavan.Core.ViewModels
{
    using Model;
    using MvvmCross.Commands;
    using MvvmCross.Presenters.Hints;
    using PublicApi.Domain.DTOs.Leaderboard;
    using PublicApi.Domain.DTOs.Profile;
    using Services;
    using Songs;

    public enum LeaderboardType
    {
        ThisMonth,
        ThisWeek,
        LastWeek,
        LastMonths,
        AllTime
    }
}
