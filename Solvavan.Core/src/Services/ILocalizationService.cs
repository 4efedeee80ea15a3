/*
 * Localization contract: reports the current culture, lists the supported languages, looks up
 * strings by resource name and can refresh or clear its state.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Solvavan.Core.Services
{
    /// <summary>
    /// Items are equatable, so a locale list can be compared or searched by value.
    /// </summary>
    public interface ILanguageItem : System.IEquatable<ILanguageItem>
    {
        string DisplayName { get; }
        string Locale { get; }
    }

    public interface ILocalizationService
    {
        CultureInfo CurrentCulture { get; }

        List<ILanguageItem> GetSupportedLocales();

        string GetString(string resourceName);

        void Update();

        void Clear();
    }
}
