// Phone stand-in: the phone's screen and touch, as text. It prints the visible page in tree order:
// its name and title bar, labels' text, progress rings and star rows, and a number for each element
// that takes a tap or input.
// Lists and carousels get their items built from their templates, since no renderer realizes them
// here, and the app's expand effects give their views the expanded or collapsed height at once.
namespace PhoneHost
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using Solvavan.Forms.UI.CustomControls;
    using Solvavan.Forms.UI.Effects;
    using Xamarin.Forms;
    using Commands = XamEffects.Commands;

    internal class Screen
    {
        private readonly List<Element> targets = new List<Element>();
        private readonly StringBuilder text = new StringBuilder();

        // The views built for each list, by template and item, kept while the item is shown.
        private readonly ConditionalWeakTable<ItemsView, Dictionary<Tuple<DataTemplate, object>, View>> built =
            new ConditionalWeakTable<ItemsView, Dictionary<Tuple<DataTemplate, object>, View>>();

        /// <summary>
        /// The element numbered n on the last screen.
        /// </summary>
        public Element Target(int n)
        {
            return n >= 1 && n <= this.targets.Count ? this.targets[n - 1] : null;
        }

        public static void Tap(Element target)
        {
            if (target is Button button)
            {
                button.SendClicked();
            }
            else if (Commands.GetTap(target) is System.Windows.Input.ICommand command)
            {
                command.Execute(Commands.GetTapParameter(target));
            }
            else if (target is View view)
            {
                foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                {
                    gesture.SendTapped(view);
                }
            }
        }

        public string Render(Page page)
        {
            this.targets.Clear();
            this.text.Clear();
            if (page == null)
            {
                return "(the screen is blank)" + Environment.NewLine;
            }

            // The page's name, then its title bar: the title view, which hides the title, or the title.
            this.text.AppendLine($"== {page.GetType().Name} ==");
            if (NavigationPage.GetHasNavigationBar(page) && NavigationPage.GetTitleView(page) is View titleView)
            {
                this.Walk(titleView, 0);
            }
            else if (NavigationPage.GetHasNavigationBar(page) && !string.IsNullOrEmpty(page.Title))
            {
                this.Line(0, page.Title);
            }

            this.Walk(page, 0);
            return this.text.ToString();
        }

        private static bool TakesInput(Element element)
        {
            return !(element is VisualElement visual && visual.InputTransparent)
                && (element is Button || element is InputView || element is Picker || Commands.GetTap(element) != null
                    || (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()));
        }

        private static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText?.ToString() ?? label.Text;
                case Button button:
                    return button.Text + (button.IsEnabled ? string.Empty : " (disabled)");
                case Entry entry when entry.IsPassword && !string.IsNullOrEmpty(entry.Text):
                    return $"[{new string('*', entry.Text.Length)}]";
                case InputView input:
                    return string.IsNullOrEmpty(input.Text) ? $"[{input.Placeholder}]" : $"[{input.Text}]";
                case Picker picker:
                    var options = string.Join(" | ", picker.Items.Select((item, i) => $"{i} {item}"));
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-";
                    return $"{picker.Title} {selected} ({options})".TrimStart();
                case ActivityIndicator indicator when indicator.IsRunning:
                    return "(busy)";
                case EProgressBar bar when bar.Opacity > 0:
                    return $"progress {(double)bar.GetValue(EProgressBar.ProgressProperty):0%}";
                case CustomStarLayout stars:
                    return $"{stars.StarsCount} stars";
                default:
                    return null;
            }
        }

        private void Walk(Element element, int indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }

            if (element is View expandable && !Expand(expandable))
            {
                return;
            }

            var description = Describe(element);
            if (TakesInput(element))
            {
                this.targets.Add(element);
                this.Line(indent, $"[{this.targets.Count}] {description ?? element.GetType().Name}");
                indent += 2;
            }
            else if (!string.IsNullOrEmpty(description))
            {
                this.Line(indent, description);
            }

            if (element is ItemsView items)
            {
                this.WalkItems(items, indent);
            }
            else
            {
                foreach (var child in element.LogicalChildren.ToList())
                {
                    this.Walk(child, indent);
                }
            }
        }

        /// <summary>
        /// The platform side of ExpandEffect and ExpandOpacityEffect: a view that has one takes the
        /// height of its state, by request and by layout, as a phone's animation would end. Returns
        /// false when the view is collapsed to nothing.
        /// </summary>
        private static bool Expand(View view)
        {
            int height;
            if (ExpandEffect.GetExpandHeight(view) != -100)
            {
                height = ExpandEffect.GetExpanded(view) ? ExpandEffect.GetExpandHeight(view) : ExpandEffect.GetCollapseHeight(view);
            }
            else if (ExpandOpacityEffect.GetExpandHeight(view) != -100)
            {
                height = ExpandOpacityEffect.GetExpanded(view) ? ExpandOpacityEffect.GetExpandHeight(view) : ExpandOpacityEffect.GetCollapseHeight(view);
            }
            else
            {
                return true;
            }

            view.HeightRequest = height;
            if (height >= 0 && view.Height != height)
            {
                view.Layout(new Rectangle(view.X, view.Y, Math.Max(view.Width, 0), height));
            }

            return height != 0;
        }

        private void WalkItems(ItemsView items, int indent)
        {
            var old = this.built.GetValue(items, _ => new Dictionary<Tuple<DataTemplate, object>, View>());
            var kept = new Dictionary<Tuple<DataTemplate, object>, View>();
            var list = (items.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            if (items is CarouselView carousel)
            {
                list = carousel.Position >= 0 && carousel.Position < list.Count ? list.GetRange(carousel.Position, 1) : new List<object>();
            }

            var structured = items as StructuredItemsView;
            this.Show(items, structured?.Header, structured?.HeaderTemplate, old, kept, indent);
            if (list.Count == 0)
            {
                this.Show(items, items.EmptyView, items.EmptyViewTemplate, old, kept, indent);
            }

            foreach (var item in list)
            {
                if (items is GroupableItemsView groupable && groupable.IsGrouped && item is IEnumerable group)
                {
                    this.Show(items, item, groupable.GroupHeaderTemplate, old, kept, indent);
                    foreach (var member in group)
                    {
                        this.Show(items, member, items.ItemTemplate, old, kept, indent);
                    }
                }
                else
                {
                    this.Show(items, item, items.ItemTemplate, old, kept, indent);
                }
            }

            this.Show(items, structured?.Footer, structured?.FooterTemplate, old, kept, indent);
            foreach (var gone in old.Where(pair => !kept.ContainsKey(pair.Key)))
            {
                items.RemoveLogicalChild(gone.Value);
            }

            this.built.AddOrUpdate(items, kept);
        }

        /// <summary>
        /// Shows an item, header or empty view: a view as it is, anything else through its template
        /// with itself as binding context, or as text when there is no template.
        /// </summary>
        private void Show(ItemsView items, object content, DataTemplate template, Dictionary<Tuple<DataTemplate, object>, View> old,
            Dictionary<Tuple<DataTemplate, object>, View> kept, int indent)
        {
            if (content == null)
            {
                return;
            }

            var view = content as View;
            if (template != null)
            {
                var key = Tuple.Create(template, content);
                if (!old.TryGetValue(key, out view))
                {
                    var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(content, items) : template;
                    var built = chosen.CreateContent();
                    view = built as View ?? (built as ViewCell)?.View;
                    view.BindingContext = content;
                    items.AddLogicalChild(view);
                }

                kept[key] = view;
            }
            else if (view == null)
            {
                this.Line(indent, content.ToString());
                return;
            }
            else if (view.Parent == null)
            {
                items.AddLogicalChild(view);
            }

            this.Walk(view, indent);
        }

        private void Line(int indent, string line)
        {
            this.text.Append(' ', indent).AppendLine(line);
        }
    }
}
