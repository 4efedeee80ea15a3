using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.ViewModels;
using PhoneHost;
using Solvavan.Forms.UI;
using Xamarin.Forms;
using Xunit;

namespace Solvavan.Tests
{
    /// <summary>
    /// Every page of the app, built on the phone stand-in with its view model bound.
    /// </summary>
    public class PagesTests
    {
        [Fact]
        public void EveryPageBuildsWithItsViewModelItsControlsAndResources()
        {
            using (var phone = new Phone())
            {
                phone.Start();
                var pageTypes = typeof(FormsApp).Assembly.GetTypes()
                    .Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                    .ToList();
                // Every view model the app can navigate to has its page.
                var viewModelTypes = typeof(Solvavan.Core.App).Assembly.GetTypes()
                    .Where(t => typeof(IMvxViewModel).IsAssignableFrom(t) && t.Namespace == "Solvavan.Core.ViewModels");
                Assert.Empty(viewModelTypes.Except(pageTypes.Select(t => t.GetProperty("ViewModel")?.PropertyType)));

                foreach (var type in pageTypes)
                {
                    // A missing control, member or resource throws while the XAML is built.
                    var page = (Page)Activator.CreateInstance(type);
                    var viewModel = type.GetProperty("ViewModel");
                    viewModel?.SetValue(page, Mvx.IoCProvider.IoCConstruct(viewModel.PropertyType));

                    // List items and headers look their resources up only when they are built.
                    foreach (var items in Descendants(page).OfType<StructuredItemsView>())
                    {
                        foreach (var template in new[] { items.ItemTemplate, items.HeaderTemplate }.Where(t => t != null && !(t is DataTemplateSelector)))
                        {
                            Assert.NotNull(template.CreateContent());
                        }
                    }
                }
            }
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            return new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));
        }
    }
}
