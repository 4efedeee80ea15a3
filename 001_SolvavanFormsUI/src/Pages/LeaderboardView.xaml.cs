using System;
using System.Text.RegularExpressions;
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.Effects;
using MvvmCross.Commands;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.Pages
{

    [MvxContentPagePresentation(NoHistory = true)] 
    public partial class LeaderboardView
    {

        Command<string> dropCommand;
        public Command<string> DropCommand => dropCommand ?? (dropCommand = new Command<string>((idObj) =>
        {
            var id = int.Parse(idObj);
            if (id == -1)
            {
                ExpandEffect.SetExpanded(expandableGrid, !ExpandEffect.GetExpanded(expandableGrid));
                return;
            }

            headerLabel.Text = ((LeaderboardType) id).ToString().Substring(0, 1) +
              Regex.Replace(
                    Regex.Replace(
                        ((LeaderboardType) id).ToString(),
                        @"([a-z0-9])([A-Z])", "$1 $2"),
                    @"([a-z])([A-Z0-9])", "$1 $2").ToLower().Substring(1);
            ExpandEffect.SetExpanded(expandableGrid, !ExpandEffect.GetExpanded(expandableGrid));
            ((IMvxCommand<int>) ViewModel.PeriodChangedCommand).Execute(id);

        }));

        public LeaderboardView()
        {
            InitializeComponent();
            foreach (var view in stackLayout.Children)
            {
                XamEffects.Commands.SetTap(view,DropCommand);
            }
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

    }
}
