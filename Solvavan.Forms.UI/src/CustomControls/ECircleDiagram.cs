using System.Collections;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// A ring diagram of its items (StatisticsViewModel.IDiagramItem: colour and angle), drawn by
    /// the renderer with SplitSpaceAngle degrees between the parts.
    /// </summary>
    public class ECircleDiagram : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ECircleDiagram));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public double SplitSpaceAngle { get; set; }
    }
}
