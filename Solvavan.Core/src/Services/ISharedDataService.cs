/*
 * Exposes one SharedCoreData object, which SharedDataService creates and holds.
 */
namespace Solvavan.Core.Services
{
    using Solvavan.Core;
    using Solvavan.Core.Model;

    public interface ISharedDataService
    {
        SharedCoreData SharedData { get; }
    }
}
