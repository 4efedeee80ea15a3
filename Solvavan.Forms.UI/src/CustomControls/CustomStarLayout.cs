using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// A row of StarsCount stars. They start at scale 0; the page animates them in.
    /// </summary>
    public class CustomStarLayout : StackLayout
    {
        public static readonly BindableProperty StarsCountProperty =
            BindableProperty.Create(nameof(StarsCount), typeof(int), typeof(CustomStarLayout), 0);

        public CustomStarLayout()
        {
            Orientation = StackOrientation.Horizontal;
        }

        public int StarsCount
        {
            get => (int)GetValue(StarsCountProperty);
            set => SetValue(StarsCountProperty, value);
        }

        public double StarHeightRequest { get; set; }

        public double StarWidthRequest { get; set; }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The stars are rebuilt before listeners hear of the new count.
            if (propertyName == nameof(StarsCount))
            {
                Children.Clear();
                for (var i = 0; i < StarsCount; i++)
                    Children.Add(new VectorImage { Image = "vector_icon_star", Scale = 0, HeightRequest = StarHeightRequest, WidthRequest = StarWidthRequest });
            }
            base.OnPropertyChanged(propertyName);
        }
    }
}
