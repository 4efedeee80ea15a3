using System;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// A label showing a web address that opens it when tapped.
    /// </summary>
    public class CustomHyperlinkLabel : Label
    {
        public CustomHyperlinkLabel()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Device.OpenUri(new Uri(Text))) });
        }
    }
}
