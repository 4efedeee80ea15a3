/*
 * Wraps a FlexLayout so items can be bound through its own ItemsSource and ItemTemplate
 * properties. Both forward to the BindableLayout attached properties, which generate one child per
 * item from the template.
 */
using System.Collections;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    public class CustomAchivementsLayout : FlexLayout
    {
        public static readonly BindableProperty CountProperty = BindableProperty.Create(nameof(Count), typeof(int), typeof(int));
        public int Count {
            get { return (int)GetValue (CountProperty); }
            set { SetValue (CountProperty, value); }
        }

        /// <summary>
        /// Each new value is passed on to BindableLayout.SetItemsSource, so the layout rebuilds its
        /// children; assigning null passes null through as well.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CustomAchivementsLayout),
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemsSource(bindable, (IEnumerable)newValue));
        public IEnumerable ItemsSource {
            get { return (IEnumerable)GetValue (ItemsSourceProperty); }
            set { SetValue (ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The template is stored only as the BindableLayout attached template, with no bindable
        /// property of its own.
        /// </summary>
        public DataTemplate ItemTemplate {
            get { return BindableLayout.GetItemTemplate (this); }
            set { BindableLayout.SetItemTemplate (this, value); }
        }

        public ItemSizingStrategy ItemSizingStrategy { get; set; }

        public CustomAchivementsLayout()
        {
        }
    }
}
