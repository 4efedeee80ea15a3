using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// A button that carries an ID, so one Clicked handler can tell the buttons apart.
    /// </summary>
    public class IdButton : Button
    {
        public string ID { get; set; }
    }
}
