/*
 * Turns on an expand platform effect for a view through the attached ExpandHeight property, with
 * CollapseHeight and Expanded kept next to it. The change handler on ExpandHeight adds one
 * ExpandRoutingEffect when the value leaves the -100 default, and takes it off when the value
 * comes back to -100. The other two properties are plain stored settings with defaults of 0 and
 * false, and they never change which effects the view has.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.Effects
{
    public class ExpandRoutingEffect : RoutingEffect
    {
        public ExpandRoutingEffect()
            : base("AnimatedEffects.ExpandEffect")
        {
        }
    }

    public static class ExpandEffect
    {
        public static void Init()
        {
        }

        /// <summary>
        /// Registered with ExpandEffect as owner, so it is a separate attached property from
        /// ExpandOpacityEffect.ExpandHeight despite the shared name; -100 marks it unset.
        /// </summary>
        public static readonly BindableProperty ExpandHeightProperty =
             BindableProperty.CreateAttached("ExpandHeight", typeof(int), typeof(ExpandEffect), -100, propertyChanged: OnExpandHeightChanged);

        private static void OnExpandHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
                return;


            var value = (int)newValue;
            // Matching by type means a repeated non-sentinel value finds the existing effect
            // instead of adding another.
            var effect = view.Effects.FirstOrDefault(e => e is ExpandRoutingEffect);

            // Example: 0 counts as set and attaches the effect, because only -100 is the sentinel;
            // returning to -100 detaches it.
            if (value != -100 && effect == null)
            {
                // Attach Effect
                view.Effects.Add(new ExpandRoutingEffect());
            }
            else if (value == -100 && effect != null)
            {
                // Remove Effect
                view.Effects.Remove(effect);
            }
        }

        public static int GetExpandHeight(BindableObject view)
        {
            return (int)view.GetValue(ExpandHeightProperty);
        }

        public static void SetExpandHeight(BindableObject view, int expandHeight)
        {
            view.SetValue(ExpandHeightProperty, expandHeight);
        }

        /// <summary>
        /// Defaults to 0 and has no handler, so it only stores a value on the view.
        /// </summary>
        public static readonly BindableProperty CollapseHeightProperty =
                BindableProperty.CreateAttached("CollapseHeight", typeof(int), typeof(ExpandEffect), 0);

        public static int GetCollapseHeight(BindableObject view)
        {
            return (int)view.GetValue(CollapseHeightProperty);
        }

        public static void SetCollapseHeight(BindableObject view, int collapseHeight)
        {
            view.SetValue(CollapseHeightProperty, collapseHeight);
        }

        /// <summary>
        /// Defaults to false and, like CollapseHeight, has no handler.
        /// </summary>
        public static readonly BindableProperty ExpandedProperty =
              BindableProperty.CreateAttached("Expanded", typeof(bool), typeof(ExpandEffect), false);

        public static bool GetExpanded(BindableObject view)
        {
            return (bool)view.GetValue(ExpandedProperty);
        }

        public static void SetExpanded(BindableObject view, bool expanded)
        {
            view.SetValue(ExpandedProperty, expanded);
        }
    }
}
