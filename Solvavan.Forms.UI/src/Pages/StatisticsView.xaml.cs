/*
 * Code-behind for a compiled-XAML Xamarin.Forms page that MvvmCross presents with NoHistory set;
 * it only loads its markup.
 */
using Solvavan.Core.ViewModels;

using Solvavan.Forms.UI.CustomControls;
using Solvavan.Forms.UI.Effects;

using MvvmCross.Forms.Presenters.Attributes;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
  [MvxContentPagePresentation (NoHistory = true)]
  [XamlCompilation (XamlCompilationOptions.Compile)]
  public partial class StatisticsView
  {
    #region Constructors

    public StatisticsView ()
    {
      // Builds the controls declared in the XAML, so it must run before any code uses them.
      this.InitializeComponent ();
    }

    #endregion
  }
}
