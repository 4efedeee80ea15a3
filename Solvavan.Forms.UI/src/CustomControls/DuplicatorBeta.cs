using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// Shows its first DuplicateCount children and hides the rest.
    /// </summary>
    public class DuplicatorBeta : StackLayout
    {
        public static readonly BindableProperty DuplicateCountProperty =
            BindableProperty.Create(nameof(DuplicateCount), typeof(int), typeof(DuplicatorBeta), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((DuplicatorBeta)bindable).ShowDuplicates());

        public int DuplicateCount
        {
            get => (int)GetValue(DuplicateCountProperty);
            set => SetValue(DuplicateCountProperty, value);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            ShowDuplicates();
        }

        void ShowDuplicates()
        {
            for (var i = 0; i < Children.Count; i++)
                Children[i].IsVisible = i < DuplicateCount;
        }
    }
}
