/*
 * Shows a grid of genre buttons that highlights the genre last chosen for one sound service and
 * saves a new choice when a button is tapped. Service holds the service's type as a string. While
 * Service's old value is null, the matching SoundServiceItems entry in shared data is looked up,
 * and the button whose ID, minus "Genre", equals that entry's LastSelectedGenre gets the highlight
 * border. A tap resets every other child's border, highlights the tapped button and parses its ID
 * into a PlaylistGenre stored on that entry.
 */
using System;
using System.Linq;
using Solvavan.Core;
using Solvavan.Core.Model.Songs;
using Solvavan.Core.Services;
using MvvmCross;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Button = Xamarin.Forms.Button;

namespace Solvavan.Forms.UI.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenresSelector : Grid
    {
        public ISharedDataService sharedDataService;

        public GenresSelector()
        {
            InitializeComponent();
            sharedDataService = Mvx.IoCProvider.Resolve<ISharedDataService>();
        }

        public static readonly BindableProperty ServiceProperty =
            BindableProperty.Create(nameof(Service), typeof(string),
                typeof(string), null, propertyChanged: PropertyServiceChanged);

        public string Service
        {
            get => (string) GetValue(ServiceProperty);
            set => SetValue(ServiceProperty, value);
        }

        static void PropertyServiceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Later changes to Service do not move the highlight. Any exception, such as First
            // finding no match, leaves the borders unchanged.
            if (oldValue == null)
                try
                {
                    var service =
                        ((GenresSelector) bindable).sharedDataService.SharedData.SoundServiceItems.First(s =>
                            s.Type.ToString() == ((GenresSelector) bindable).Service);

                    (((GenresSelector) bindable).Children.First(e =>
                        (e as IdButton).ID.Replace("Genre", "") == service.LastSelectedGenre.ToString()) as Button)
                        .BorderColor = Color.FromHex("#9014ee");
                }
                catch
                {
                }
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                var s = sender as IdButton;
                foreach (var ch in genreSelector.Children)
                    if (ch != s)
                        (ch as Button).BorderColor = Color.FromHex("#34363a");

                s.BorderColor = Color.FromHex("#9014ee");
                // An ID such as "GenreX" becomes "X" and is parsed as a PlaylistGenre name. If
                // parsing throws, the saved genre is not updated, but the highlight set above
                // stays.
                sharedDataService.SharedData.SoundServiceItems.First(ss => ss.Type.ToString() == Service).LastSelectedGenre = (PlaylistGenre) Enum.Parse(typeof(PlaylistGenre), s.ID.Replace("Genre", ""));
            }
            catch
            {
            }

        }
    }
}
