using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PublicApi.Domain.DTOs.Main;
using PublicApi.Domain.DTOs.Statistic;
using Solvavan.Core;
using Solvavan.Core.Model;
using Solvavan.Core.Model.ClientMessages;
using Solvavan.Core.Songs;
using Xunit;

namespace Solvavan.Tests
{
    /// <summary>
    /// The rules the DTOs, songs, platform titles and hints hold on their own.
    /// </summary>
    public class ModelRulesTests
    {
        private class TestSong : Song
        {
        }

        [Fact]
        public void TimeToNextListeningOnlyCountsOnceTheLimitIsReached()
        {
            var under = new PlatfromTodayDurationDTO { TodayDurationInMinutes = 479 };
            Assert.Null(under.TimeToNextListeningInMinutes);
            Assert.Equal(1, under.TimeToNextListeningHoursNonZero);

            var now = DateTime.UtcNow;
            var reached = new PlatfromTodayDurationDTO { TodayDurationInMinutes = 480 };
            var expected = (now.Date.AddDays(1) - now).TotalMinutes;
            Assert.InRange(reached.TimeToNextListeningInMinutes.Value, expected - 1, expected + 1);
            Assert.InRange(reached.TimeToNextListeningHoursNonZero, Math.Max(1, (int)Math.Round(expected / 60) - 1), (int)Math.Round(expected / 60) + 1);
        }

        [Fact]
        public void StatisticTotalsSumTheirParts()
        {
            var item = new StatisticItemDTO
            {
                Title = "Spotify",
                PointsPerDay = new List<PointPerDayDTO>
                {
                    new PointPerDayDTO { Date = new DateTime(2026, 1, 31), Points = 10.5m },
                    new PointPerDayDTO { Date = new DateTime(2026, 2, 1), Points = 4m },
                }
            };
            var info = new StatisticInfoViewDTO { StatisticItems = new List<StatisticItemDTO> { item, new StatisticItemDTO() } };

            Assert.Equal(14.5m, item.Points);
            Assert.Equal(14.5m, info.TotalPoints);
            Assert.Equal(1, item.PointsPerDay[1].Day);
        }

        [Fact]
        public void SongProgressIsCappedAndNeedsADuration()
        {
            var song = new TestSong { Duration = 4000 };
            Assert.Equal(0, song.GetPercentPlaying());
            song.SW.Start();
            Thread.Sleep(1100);
            song.SW.Stop();

            Assert.Equal(25, song.GetPercentPlaying());
            song.Duration = 500;
            Assert.Equal(100, song.GetPercentPlaying());
            song.Duration = 0;
            Assert.Equal(0, song.GetPercentPlaying());
            Assert.InRange(song.GetPlayingTimeSpan().TotalMilliseconds, 1000, 5000);
            song.SW = null;
            Assert.Equal(TimeSpan.Zero, song.GetPlayingTimeSpan());
        }

        [Fact]
        public void SongsAreEqualByTypeTrackAndArtist()
        {
            var a = new TestSong { Type = PlayerType.Spotify, Track = "T", Artist = "A", Album = "X" };
            var b = new TestSong { Type = PlayerType.Spotify, Track = "T", Artist = "A", Album = "Y" };
            var other = new TestSong { Type = PlayerType.Spotify, Track = "T", Artist = "B", Album = "X" };

            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.NotEqual(a, other);
            Assert.False(a.Equals(null));
            Assert.Equal(new TestSong { Type = PlayerType.Spotify }.GetHashCode(), new TestSong { Type = PlayerType.Spotify, Album = "X" }.GetHashCode());
        }

        [Fact]
        public void PlatformTitlesMapByEnumName()
        {
            Assert.Equal(PlayerType.Spotify, new PlatfromTodayDurationDTO { PlatformTitle = "Spotify" }.Platform());
            Assert.Equal(PlayerType.Global, new PlatfromTodayDurationDTO { PlatformTitle = "Unknown" }.Platform());
            Assert.Equal(PlayerType.Global, new StatisticItemDTO { Title = Reformation.PlayerToString(PlayerType.Youhole) }.Platform());
            Assert.Equal(PlayerType.Deezer, new StatisticItemDTO { Title = "Deezer" }.Platform());
        }

        [Fact]
        public void HintFlagIsStoredUnderItsPreferenceName()
        {
            var file = Path.GetTempFileName();
            File.Delete(file);
            Environment.SetEnvironmentVariable("SOLVAVAN_SETTINGS_FILE", file);
            try
            {
                var hint = new HintItem { PreferenceName = "hint_7" };
                hint.UpdateEnabledFromPrefs();
                Assert.True(hint.Enabled);

                hint.Enabled = false;
                var again = new HintItem { PreferenceName = "hint_7" };
                again.UpdateEnabledFromPrefs();
                Assert.False(again.Enabled);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SOLVAVAN_SETTINGS_FILE", null);
                File.Delete(file);
            }
        }
    }
}
