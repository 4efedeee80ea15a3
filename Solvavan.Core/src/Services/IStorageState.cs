/*
 * Storage snapshot that gives block counts with a block size, the used, available and total
 * amounts in four units, and the percentage used.
 */
namespace Solvavan.Core.Services
{
    public interface IStorageState
    {
        string UsedLocations { get; }
        long BlockSize { get; }
        long UsedBlocks { get; }
        long AvailableBlocks { get; }
        long TotalBlocks { get; }

        //Used bytes
        double UsedBytes { get; }

        double UsedKilobytes { get; }
        double UsedMegabytes { get; }
        double UsedGigabytes { get; }

        // Available mb
        double AvailableBytes { get; }
        double AvailableKilobytes { get; }
        double AvailableMegabytes { get; }
        double AvailableGigabytes { get; }

        // Total mb
        double TotalBytes { get; }
        double TotalKilobytes { get; }
        double TotalMegabytes { get; }
        double TotalGigabytes { get; }

        double PercentUsed { get; }

        /// <summary>
        /// Refreshes the snapshot and returns a bool result to the caller.
        /// </summary>
        bool UpdateData();
    }
}
