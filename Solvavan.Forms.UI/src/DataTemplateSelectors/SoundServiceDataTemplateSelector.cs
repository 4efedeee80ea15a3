/*
 * Picks the DataTemplate for each SoundServiceItem: an item whose Type is PlayerType.NEWPLAYER
 * gets MainTemplate, and any other item gets ComingSoonTemplate.
 */
using System;
using Solvavan.Core;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.DataTemplateSelectors
{
    public class SoundServiceDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MainTemplate { get; set; }
        public DataTemplate ComingSoonTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate (object item, BindableObject container) {
            // A null item, or one that is not a SoundServiceItem, makes the as-cast yield null.
            // Reading Type then throws, and the catch falls back to ComingSoonTemplate.
            try {
                if ((item as SoundServiceItem).Type == PlayerType.NEWPLAYER) {
                    return MainTemplate;
                }
                return ComingSoonTemplate;
            } catch (Exception) {
                return ComingSoonTemplate;
            }
        }
    }
}
