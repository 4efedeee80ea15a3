/*
 * Maps platform titles from statistics DTOs onto PlayerType by exact enum name, so the titles must
 * match the member names.
 */
namespace Solvavan.Core.Model
{
    using System;
    using PrivateApi.Domain.DTOs.Playlist;
    using Songs;
    using PublicApi.Domain.DTOs.Music;
    using PublicApi.Domain.DTOs.Statistic;
    using PublicApi.Domain.DTOs.Main;

    public static class MusicExtentions
    {
        public static PlayerType Platform(this PlatfromTodayDurationDTO source)
        {
            // If parsing fails, for example on an unknown or null title, the out value stays at
            // its default, Global.
            Enum.TryParse<PlayerType>(source.PlatformTitle, out PlayerType platform);
            return platform;
        }

        public static PlayerType Platform(this StatisticItemDTO source)
        {
            Enum.TryParse<PlayerType>(source.Title, out PlayerType platform);
            return platform;
        }
    }
}
