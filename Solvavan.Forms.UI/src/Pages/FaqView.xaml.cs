/*
 * Turns each StackLayout in FaqLayout into a collapsible entry: on first size allocation it stores
 * the answer's measured height for ExpandEffect, collapses it, and binds a tap on the question to
 * DropCommand with the entry's index, which toggles that answer's expanded flag.
 */
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solvavan.Forms.UI.Effects;
using Solvavan.Core.ViewModels;

namespace Solvavan.Forms.UI.Pages
{
	[MvxContentPagePresentation ( NoHistory = true )]
	public partial class FaqView : MvxContentPageBaseMusic<FaqViewModel>
	{
		Command<string> dropCommand;
		bool FirstInit = true;
		public FaqView ()
		{
			InitializeComponent ();
		}
		protected override void OnSizeAllocated ( double width , double height )
		{
			base.OnSizeAllocated ( width , height );
			// Runs once, after layout, so the answer's measured Height is known before being set
			// to zero.
			if ( FirstInit )
			{
				int i = 0;
				foreach ( var item in FaqLayout.Children ) {
					if ( item is StackLayout ) {
						var lt = item as StackLayout;
						ExpandEffect.SetExpandHeight ( lt.Children [ 1 ] , ( int ) lt.Children [ 1 ].Height );
						XamEffects.Commands.SetTap ( lt.Children [ 0 ] , DropCommand );
						XamEffects.Commands.SetTapParameter ( lt.Children [ 0 ] , i.ToString() );
						lt.Children[1].HeightRequest = 0;
					}
					// Counts every child, not only StackLayouts, so the tap parameter equals the
					// index DropCommand reads from FaqLayout.Children.
					i++;
				}
				FirstInit = false;
			}
		}
		public Command<string> DropCommand
		{
			get{
				if ( dropCommand == null ) {
					dropCommand = new Command<string> ( ( idObj ) => {
						var expand = ( FaqLayout.Children[ int.Parse( idObj ) ] as StackLayout ).Children[ 1 ];
						ExpandEffect.SetExpanded ( expand , !ExpandEffect.GetExpanded ( expand ) );

					} );
				}
				return dropCommand;
			}
		}
	}
}
