/*
 * Supplies a storage snapshot as an IStorageState.
 */
namespace Solvavan.Core.Services
{
    public interface IMemoryService
    {
        IStorageState GetStorageState();
    }
}
