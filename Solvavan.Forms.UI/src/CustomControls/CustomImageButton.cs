using System;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// A tappable vector image (Source) that raises Clicked; Active tells which of its two
    /// descriptions applies.
    /// </summary>
    public class CustomImageButton : ContentView
    {
        public static readonly BindableProperty ActiveProperty =
            BindableProperty.Create(nameof(Active), typeof(bool), typeof(CustomImageButton), false);

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(CustomImageButton));

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string), typeof(CustomImageButton));

        public static readonly BindableProperty DescriptionAchievedProperty =
            BindableProperty.Create(nameof(DescriptionAchieved), typeof(string), typeof(CustomImageButton));

        public event EventHandler Clicked;

        public CustomImageButton()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, e);
            GestureRecognizers.Add(tap);
        }

        public bool Active
        {
            get => (bool)GetValue(ActiveProperty);
            set => SetValue(ActiveProperty, value);
        }

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string DescriptionAchieved
        {
            get => (string)GetValue(DescriptionAchievedProperty);
            set => SetValue(DescriptionAchievedProperty, value);
        }
    }
}
