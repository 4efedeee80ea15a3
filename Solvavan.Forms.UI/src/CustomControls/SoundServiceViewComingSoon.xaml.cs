/*
 * A Grid-based view whose layout comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SoundServiceViewComingSoon : Grid
	{
		public SoundServiceViewComingSoon()
		{
			// Builds the XAML-defined children; without this call the grid stays empty.
			InitializeComponent();
		}
	}
}
