/*
 * Looks up display strings for the current culture and lists the offered languages. The platform
 * subclasses supply the culture and handle refresh and clearing. GetString reads CurrentCulture on
 * each call, so a culture change in a subclass applies from the next lookup. GetSupportedLocales
 * turns the locale codes into LanguageItem entries, which compare by code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Solvavan.Core.Services;

namespace Solvavan.Forms.UI.Services
{
    public abstract class LocalizationService : ILocalizationService
    {
        /// <summary>
        /// Stores the user-selected locale language
        /// </summary>
        public const string PrefLocaleStringUserSelected = "locale_string_user_selected";

        private const string ResourceId = "Solvavan.Forms.UI.Localization.Strings";

        protected const string LocaleStringDefault = "en";

        protected string[] SupportedLocales = { "en", "es", "zh", "pt", "tr" };

        /// <summary>
        /// Implemented in native projects
        /// </summary>
        public abstract void Update();

        /// <summary>
        /// Clears the preferred language for the app.
        /// </summary>
        public abstract void Clear();

        public abstract CultureInfo CurrentCulture { get; }

        public string GetString(string resourceName)
        {
            // A null name yields an empty string. An unknown name falls through to the name itself
            // further down.
            if (resourceName == null)
                return "";
            // A new ResourceManager is built on each call over this class's own assembly, so
            // lookups read the table bundled with this library rather than one in a subclass's
            // assembly.
            var resources = new ResourceManager(ResourceId, typeof(LocalizationService).GetTypeInfo().Assembly);

            string translation = null;
            try
            {
                translation = resources.GetString(resourceName, CurrentCulture);
            }
            catch
            {
                // If the culture-specific lookup throws, the neutral resources are tried. A second
                // failure leaves translation null.
                try
                {
                    translation = resources.GetString(resourceName);
                }
                catch
                {
                    // ignored
                }
            }

            // Missing keys return the key itself, so a name "Save" with no entry gives "Save".
            if (translation == null)
            {
                translation = resourceName;
            }

            return translation;
        }

        public List<ILanguageItem> GetSupportedLocales()
        {
            var result = new List<ILanguageItem>();
            foreach (var lang in SupportedLocales)
            {
                // NativeName shows each language in its own script, so "es" is listed as
                // "español".
                result.Add(new LanguageItem(new CultureInfo(lang).NativeName, lang));
            }

            return result;

        }

        /// <summary>
        /// Represents an item with language info
        /// </summary>
        public class LanguageItem : ILanguageItem
        {
            LanguageItem()
            {
            }

            public LanguageItem(string displayName, string locale)
            {
                DisplayName = displayName;
                Locale = locale;
            }

            public string DisplayName { get; private set; }

            public string Locale { get; private set; }

            public bool Equals(ILanguageItem other)
            {
                if (other == null)
                {
                    return false;
                }

                // Equality depends only on Locale and ignores DisplayName.
                return Locale.Equals(other.Locale);
            }
        }
    }

}
