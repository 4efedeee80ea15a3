/*
 * Pairs a hint's text with an on/off flag that is persisted through CrossSettings under
 * PreferenceName.
 */
using Plugin.Settings;

namespace Solvavan.Core.Model.ClientMessages
{
    /// <summary>
    /// Нет смысла полностью раюотать с DTO, т.к. облегчённая модель с методами
    /// </summary>
    public class HintItem
    {
        /// <summary>
        /// Starts false and is only loaded from settings once UpdateEnabledFromPrefs runs.
        /// </summary>
        private bool enabled;

        public HintItem()
        {

        }
        public string PreferenceName { get; set; }
        public string Text { get; set; }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                // Every assignment also writes the value to settings, so PreferenceName must be
                // set before Enabled is assigned.
                CrossSettings.Current.AddOrUpdateValue(PreferenceName, value);
            }
        }

        public void UpdateEnabledFromPrefs()
        {
            // A hint with no stored value reads as enabled, and assigning it through the setter
            // writes that true back to settings.
            Enabled = CrossSettings.Current.GetValueOrDefault(PreferenceName, true);
        }
    }
}
