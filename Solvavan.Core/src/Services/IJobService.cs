/*
 * Platform-side actions the core calls: opening the store, postponing or checking the EnjoyRequest
 * prompt by days, sharing, copying to the clipboard and checking a package.
 */
namespace Solvavan.Core.Services
{
    using System;

    public interface IJobService
    {
        void OpenMarketSelf();

        void EnjoyRequestSetAside(int days, bool lastChance = false, bool hideForever = false);

        bool EnjoyRequestCheck();

        void Share(string title, string text);

        void CopyToClipboard(string label, string value);

        Tuple<bool, string> CheckApp(string package);
    }
}
