/*
 * Holds one SharedCoreData object, created in the constructor and exposed read-only, so every
 * reader of this service instance sees the same object.
 */
using Solvavan.Core;
using Solvavan.Core.Model;

namespace Solvavan.Core.Services
{
    using MvvmCross.Binding.ExtensionMethods;

    public class SharedDataService : ISharedDataService
    {
        private SharedCoreData sharedData;
        public SharedCoreData SharedData { get { return sharedData; } }

        public SharedDataService()
        {
            sharedData = new SharedCoreData();
        }
    }
}
