using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// A button whose renderer paints a 45 degree gradient background.
    /// </summary>
    public class EGradient45Button : Button
    {
    }
}
