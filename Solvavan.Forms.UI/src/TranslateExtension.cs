/*
 * XAML markup extension that turns its content key into localized text: the constructor takes the
 * culture from the localization service in the MvvmCross container, and ProvideValue looks the key
 * up in the embedded string resources.
 */
using Solvavan.Core.Services;
using MvvmCross;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;
        const string ResourceId = "Solvavan.Forms.UI.Localization.Strings";

        public TranslateExtension()
        {
            // If the service cannot be resolved, ci stays null, and GetString then uses the
            // current UI culture.
            try
            {
                ci = Mvx.IoCProvider.Resolve<ILocalizationService>()
                      .CurrentCulture;
            }
            catch
            {
            }
        }

        public string Text { get; set; }


        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            string translation = null;
            try
            {
                translation = resmgr.GetString(Text,ci);
            }
            catch { try { translation = resmgr.GetString(Text); } catch { } }
            // A missing key yields null, so a Text of "Save" with no entry displays "Save" itself.
            if (translation == null)
                translation = Text; // returns the not translated key
            return translation;
        }
    }
}
