using System.Windows.Input;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// The title bar of a page: the menu button, which runs MenuCommand, and the title.
    /// </summary>
    public class MainToolbar : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(MainToolbar));

        public static readonly BindableProperty MenuCommandProperty =
            BindableProperty.Create(nameof(MenuCommand), typeof(ICommand), typeof(MainToolbar));

        public static readonly BindableProperty TitleTextColorProperty =
            BindableProperty.Create(nameof(TitleTextColor), typeof(Color), typeof(MainToolbar), Color.White);

        public static readonly BindableProperty TitleTextSizeProperty =
            BindableProperty.Create(nameof(TitleTextSize), typeof(double), typeof(MainToolbar), 17d);

        public MainToolbar()
        {
            var menuButton = new Button { Text = "☰", BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.Start };
            menuButton.SetBinding(Button.CommandProperty, new Binding(nameof(MenuCommand), source: this));
            var titleLabel = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            titleLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(TitleTextColor), source: this));
            titleLabel.SetBinding(Label.FontSizeProperty, new Binding(nameof(TitleTextSize), source: this));
            Content = new Grid { Children = { menuButton, titleLabel } };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ICommand MenuCommand
        {
            get => (ICommand)GetValue(MenuCommandProperty);
            set => SetValue(MenuCommandProperty, value);
        }

        public Color TitleTextColor
        {
            get => (Color)GetValue(TitleTextColorProperty);
            set => SetValue(TitleTextColorProperty, value);
        }

        public double TitleTextSize
        {
            get => (double)GetValue(TitleTextSizeProperty);
            set => SetValue(TitleTextSizeProperty, value);
        }
    }
}
