/*
 * Abstract base for a tracked song, holding metadata, a Stopwatch for play time and a SongStatus,
 * and deriving play progress from them. A new song starts as Global with Default status;
 * MergeWithOld carries timing and status over from an earlier instance.
 */
namespace Solvavan.Core.Songs
{
    using System;
    using System.Diagnostics;
    using PublicApi.Domain.DTOs.Music;
    using PrivateApi.Domain.DTOs.Playlist;
    using PrivateApi.Domain.DTOs.Track;


    public abstract class Song
    {
        public string Album { get; set;  }
        public string Artist { get; set; }
        public string Track { get; set; }

        public long Duration { get; set; }
        public long Position { get; set; }

        public bool IsValid { get; set; }
        public virtual bool Playing { get; protected set; }

        public Stopwatch SW { get; set; }
        public PlayerType Type { get; set; }
        public IntentAction Action { get; set; }

        public DateTime DateStart { get; set; }

        public SongStatus Status { get; set; } = SongStatus.Default;

        public enum SongStatus
        {
            OurSong = 1,
            NotOurSong = 2,
            Default = 99,
            Pending = 101
        }

        /// <summary>
        /// The Stopwatch is created stopped, so progress and play time stay zero until something
        /// starts it.
        /// </summary>
        protected Song()
        {
            Type = PlayerType.Global;
            Status = SongStatus.Default;
            SW = new Stopwatch();
            DateStart = DateTime.UtcNow;
        }

        /// <summary>
        /// Takes the old Stopwatch reference itself rather than a copy, so elapsed time keeps
        /// accumulating in one timer.
        /// </summary>
        public virtual void MergeWithOld(Song oldSong)
        {
            SW = oldSong.SW;
            Status = oldSong.Status;
        }

        public virtual decimal? GetPercentPlaying()
        {
            var progressPercent = 0;
            if (SW == null){
                return progressPercent;
            }

            if (Duration <= 0)
            {
                return progressPercent;
            }

            // Elapsed time is first cut to whole seconds by integer division, and Duration is in
            // milliseconds: 90,500 ms elapsed on a 180,000 ms song gives 90 * 100.0 / 180000 *
            // 1000 = 50.
            progressPercent = (int)((SW.ElapsedMilliseconds / 1000 * 100.0) / Duration * 1000);
            // Play time beyond Duration is capped at 100.
            if (progressPercent > 100) progressPercent = 100;
            return progressPercent;
        }

        public TimeSpan GetPlayingTimeSpan()
        {
            if (SW == null)
            {
                return TimeSpan.Zero;
            }

            var playMS = TimeSpan.FromMilliseconds(SW.ElapsedMilliseconds);

            // Caps reported play time at 23:59:59, so a timer left running for 25 hours still
            // returns 23:59:59.
            var maxPlay = TimeSpan.FromHours(24).Subtract(TimeSpan.FromSeconds(1));
            if (playMS > maxPlay) playMS = maxPlay;

            return playMS;
        }

        public override string ToString()
        {
            if (Album != null && Artist != null && Track != null) 
            {
                // Duration in milliseconds is shown as minutes with one decimal, so 210,000
                // becomes 3.5m.
                return "["+ Type.ToString() +"]  " + Artist + " - " + Album + " - " + Track + " / " + (Duration / 1000.0 / 60).ToString("F1") + "m.";
            }
            return "Something is null";
        }

        /// <summary>
        /// override object.Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            //Check for null.
            if (obj == null)
            {
                return false;
            }

            var song = obj as Song;
            if(song == null)
            {
                return false;
            }

            if (ReferenceEquals(this, song))
            {
                return true;
            }

            // Album, Duration, Status and timing are ignored, so two instances with the same Type,
            // Track and Artist count as equal.
            if (song.Type == this.Type 
                && song.Track == Track
                && song.Artist == Artist)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields Equals compares; a null Track or Artist hashes as 0.
            return Type.GetHashCode() + (Track?.GetHashCode() ?? 0) + (Artist?.GetHashCode() ?? 0);
        }
    }
}
