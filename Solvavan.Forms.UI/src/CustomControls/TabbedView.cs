/*
 * Implements a tab bar as a Grid: each child Grid of the XAML-defined GridTabbedView gets one
 * shared tap command. The command parses the tab's string parameter into the bindable CurrentTab
 * and sets animation values on selectedBoxView.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Solvavan.Forms.UI.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedView : Grid
    {
        public TabbedView()
        {
            InitializeComponent();
            // Only Grid children become tappable; other views in GridTabbedView get no command.
            var gridTabbedChild = GridTabbedView.Children.Where(x => x is Grid);
            foreach (var child in gridTabbedChild)
            {
                XamEffects.Commands.SetTap(child, SelectTabbedItem);
            }
        }

        public static readonly BindableProperty CurrentTabProperty =
        BindableProperty.Create("CurrentTab", typeof(int), typeof(TabbedView), 0,
            propertyChanged: null);

        // Get or set currentTab
        public int CurrentTab
        {
            get { return (int)GetValue(CurrentTabProperty); }
            set { SetValue(CurrentTabProperty, value); }
        }

        private Command<string> selectTabbedItem;
        /// <summary>
        /// Built lazily on first access and cached, so every tab shares one command instance.
        /// </summary>
        public Command<string> SelectTabbedItem => selectTabbedItem ?? (selectTabbedItem = new Command<string>((idObj) =>
        {
            // Int32.Parse throws on null or non-numeric parameters.
            int id = Int32.Parse(idObj);
            CurrentTab = id;

            // The raw tab index is the translate value, so tab 2 passes 2.
            Solvavan.Forms.UI.Effects.AnimationEffect.SetTranslateXTo(selectedBoxView, id);
            Solvavan.Forms.UI.Effects.AnimationEffect.SetDuration(selectedBoxView, 500);
            Solvavan.Forms.UI.Effects.AnimationEffect.SetInterpolator(selectedBoxView, Solvavan.Forms.UI.Effects.AnimationEffect.Interpolator.CustomEase);
            // The delay grows with the index: tab 2 gives 52.
            Solvavan.Forms.UI.Effects.AnimationEffect.SetStartDelay(selectedBoxView, (id + 50));
        }));


    }
}
