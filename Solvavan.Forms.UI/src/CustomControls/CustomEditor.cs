/*
 * An Editor subclass that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    public class CustomEditor : Editor
    {
        public CustomEditor() { }
    }
}
