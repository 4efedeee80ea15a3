using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    public class CustomAchivementsLayout : FlexLayout
    {
        public static readonly BindableProperty CountProperty = BindableProperty.Create(nameof(Count), typeof(int), typeof(int));
        public int Count {
            get { return (int)GetValue (CountProperty); }
            set { SetValue (CountProperty, value); }
        }

        public CustomAchivementsLayout()
        {
        }
    }
}
