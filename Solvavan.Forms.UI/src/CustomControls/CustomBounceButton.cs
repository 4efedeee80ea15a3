using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// A button whose renderer bounces it, or the wrapper named by BounceAnimationWrapper, when tapped.
    /// </summary>
    public class CustomBounceButton : Button
    {
        public string BounceAnimationWrapper { get; set; }
    }
}
