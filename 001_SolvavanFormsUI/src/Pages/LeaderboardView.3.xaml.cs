using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
	public partial class LeaderboardView 
	{
        private void __InitComponentRuntime ()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (global::Solvavan.Forms.UI.Pages.LeaderboardView));
            tabbedView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Solvavan.Forms.UI.CustomControls.TabbedView> ((global::Xamarin.Forms.Element)this, "tabbedView");
            grid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> ((global::Xamarin.Forms.Element)this, "grid");
            allCountriesCollection = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView> ((global::Xamarin.Forms.Element)this, "allCountriesCollection");
            countryView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView> ((global::Xamarin.Forms.Element)this, "countryView");
            regionCollection = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView> ((global::Xamarin.Forms.Element)this, "regionCollection");
            expandableGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> ((global::Xamarin.Forms.Element)this, "expandableGrid");
            stackLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> ((global::Xamarin.Forms.Element)this, "stackLayout");
            headerButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> ((global::Xamarin.Forms.Element)this, "headerButton");
            headerLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> ((global::Xamarin.Forms.Element)this, "headerLabel");
        }
    }
}
