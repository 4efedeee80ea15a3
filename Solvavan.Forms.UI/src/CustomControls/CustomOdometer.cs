using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// Shows the Balance in whole points. The renderer rolls the digits over Speed milliseconds
    /// while Enabled.
    /// </summary>
    public class CustomOdometer : ContentView
    {
        public static readonly BindableProperty SpeedProperty =
            BindableProperty.Create(nameof(Speed), typeof(int), typeof(CustomOdometer), 0);

        public static readonly BindableProperty EnabledProperty =
            BindableProperty.Create(nameof(Enabled), typeof(bool), typeof(CustomOdometer), false);

        public static readonly BindableProperty BalanceProperty =
            BindableProperty.Create(nameof(Balance), typeof(decimal), typeof(CustomOdometer), 0m);

        public CustomOdometer()
        {
            var balanceLabel = new Label { FontSize = 30, LineBreakMode = LineBreakMode.NoWrap };
            balanceLabel.SetBinding(Label.TextProperty, new Binding(nameof(Balance), stringFormat: "{0:0}", source: this));
            Content = balanceLabel;
        }

        public int Speed
        {
            get => (int)GetValue(SpeedProperty);
            set => SetValue(SpeedProperty, value);
        }

        public bool Enabled
        {
            get => (bool)GetValue(EnabledProperty);
            set => SetValue(EnabledProperty, value);
        }

        public decimal Balance
        {
            get => (decimal)GetValue(BalanceProperty);
            set => SetValue(BalanceProperty, value);
        }
    }
}
