/*
 * Picks the template for a leaderboard row: the user at position 1 gets WinnerTemplate, the
 * current user gets UserTemplate, and every other item gets SidedTemplate.
 */
using System;
using Solvavan.Core.ViewModels;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.Pages
{
    public class PersonDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate WinnerTemplate { get; set; }
        public DataTemplate SidedTemplate { get; set; }
        public DataTemplate UserTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            try
            {
                // Position is tested first, so a current user at position 1 gets WinnerTemplate,
                // not UserTemplate.
                if ((item as LeaderboardViewModel.User).Position == 1)
                    return WinnerTemplate;
                else if ((item as LeaderboardViewModel.User).IsCurrentUser)
                    return UserTemplate;
                return SidedTemplate;
            }
            catch(Exception)
            {
                // A null item or one that isn't a LeaderboardViewModel.User makes the as-cast
                // yield null, so the member access throws and ends up here.
                return SidedTemplate;
            }
        }
    }
}
