/*
 * Lets XAML turn on an animation platform effect for a view by setting any of five attached double
 * properties: ScaleTo, FadeTo, RotateTo, TranslateXTo and TranslateYTo. Each defaults to
 * double.MinValue, which means unset. Each has a change handler that adds an
 * AnimationRoutingEffect when a real value arrives and the view has none, and removes it once
 * HasAnimation finds all five back at double.MinValue. StartDelay, Duration and Interpolator have
 * no handler, so they only hold settings on the view and never add or remove the effect.
 */
using System.Linq;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.Effects
{
    /// <summary>
    /// The id passed to the base is the resolution group and effect name under which the platform
    /// effect must be exported for this routing effect to resolve to it.
    /// </summary>
    public class AnimationRoutingEffect : RoutingEffect
    {
        public AnimationRoutingEffect()
            : base("AnimatedEffects.AnimationEffect")
        {
        }
    }

    public static class AnimationEffect
    {
        public static void Init()
        {
        }

        /// <summary>
        /// The shared effect stays while any of the animation properties is still set.
        /// </summary>
        private static bool HasAnimation(BindableObject view)
        {
            // Reads all five double properties. Change handlers run after the new value is stored,
            // so a property just reset to double.MinValue already counts as unset here. Example:
            // with ScaleTo 1.2 and FadeTo 0.5 set, resetting ScaleTo leaves FadeTo at 0.5, so this
            // returns true and the effect stays.
            return new[] { ScaleToProperty, FadeToProperty, RotateToProperty, TranslateXToProperty, TranslateYToProperty }
                .Any(property => (double)view.GetValue(property) != double.MinValue);
        }

        /// <summary>
        /// The values stored by InterpolatorProperty; this class only keeps the choice and does not
        /// act on it.
        /// </summary>
        public enum Interpolator
        {
            Default,
            CustomEase,
            EaseOutBack
        }

        /// <summary>
        /// Defaults to -1. Like Duration and Interpolator it has no change handler, so setting it
        /// alone never attaches the effect.
        /// </summary>
        public static readonly BindableProperty StartDelayProperty =
                BindableProperty.CreateAttached("StartDelay", typeof(int), typeof(AnimationEffect), -1);

        public static int GetStartDelay(BindableObject view)
        {
            return (int)view.GetValue(StartDelayProperty);
        }

        public static void SetStartDelay(BindableObject view, int startDelay)
        {
            view.SetValue(StartDelayProperty, startDelay);
        }

        /// <summary>
        /// Defaults to 1000 when it is never set on the view; no unit is given in this class.
        /// </summary>
        public static readonly BindableProperty DurationProperty =
                        BindableProperty.CreateAttached("Duration", typeof(int), typeof(AnimationEffect), 1000);

        public static int GetDuration(BindableObject view)
        {
            return (int)view.GetValue(DurationProperty);
        }

        public static void SetDuration(BindableObject view, int duration)
        {
            view.SetValue(DurationProperty, duration);
        }
        /// <summary>
        /// double.MinValue is the unset sentinel that all five handlers and HasAnimation test
        /// against.
        /// </summary>
        public static readonly BindableProperty ScaleToProperty =
            BindableProperty.CreateAttached("ScaleTo", typeof(double), typeof(AnimationEffect), double.MinValue, propertyChanged: OnScaleToChanged);

        private static void OnScaleToChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Attached properties can be set on any BindableObject, but only a View has Effects,
            // so any other object just keeps the value.
            var view = bindable as View;
            if (view == null)
                return;

            var value = (double)newValue;
            // The effect is found by type, so an AnimationRoutingEffect added by any of the five
            // handlers is reused rather than duplicated.
            var effect = view.Effects.FirstOrDefault(e => e is AnimationRoutingEffect);

            // Attach when a real value arrives and no effect exists; otherwise drop the effect
            // only when every animation property is unset. Setting a second property while
            // attached reaches the else branch, where HasAnimation is true, so nothing changes.
            // Resetting to double.MinValue with no effect attached also does nothing.
            if (value != double.MinValue && effect == null)
            {

                // Attach Effect
                view.Effects.Add(new AnimationRoutingEffect ());
            }
            else if (!HasAnimation(view) && effect != null)
            {

                // Remove Effect
                view.Effects.Remove(effect);
            }
        }

        public static double GetScaleTo(BindableObject view)
        {
            return (double)view.GetValue(ScaleToProperty);
        }

        public static void SetScaleTo(BindableObject view, double scaleTo)
        {
            view.SetValue(ScaleToProperty, scaleTo);
        }

        public static readonly BindableProperty FadeToProperty =
            BindableProperty.CreateAttached("FadeTo", typeof(double), typeof(AnimationEffect), double.MinValue, propertyChanged: OnFadeToChanged);

        /// <summary>
        /// Same attach and remove rule as OnScaleToChanged, driven by FadeTo.
        /// </summary>
        private static void OnFadeToChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
                return;

            var value = (double)newValue;
            var effect = view.Effects.FirstOrDefault(e => e is AnimationRoutingEffect);

            // FadeTo 0.5 on a view whose effect came from ScaleTo finds it present; HasAnimation
            // is true, so the single effect is kept.
            if (value != double.MinValue && effect == null)
            {

                // Attach Effect
                view.Effects.Add(new AnimationRoutingEffect());
            }
            else if (!HasAnimation(view) && effect != null)
            {

                // Remove Effect
                view.Effects.Remove(effect);
            }
        }

        public static double GetFadeTo(BindableObject view)
        {
            return (double)view.GetValue(FadeToProperty);
        }

        public static void SetFadeTo(BindableObject view, double fadeTo)
        {
            view.SetValue(FadeToProperty, fadeTo);
        }

        public static readonly BindableProperty RotateToProperty =
            BindableProperty.CreateAttached("RotateTo", typeof(double), typeof(AnimationEffect), double.MinValue, propertyChanged: OnRotateToChanged);

        /// <summary>
        /// Same attach and remove rule as OnScaleToChanged, driven by RotateTo.
        /// </summary>
        private static void OnRotateToChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
                return;

            var value = (double)newValue;
            var effect = view.Effects.FirstOrDefault(e => e is AnimationRoutingEffect);

            if (value != double.MinValue && effect == null)
            {

                // Attach Effect
                view.Effects.Add(new AnimationRoutingEffect());
            }
            else if (!HasAnimation(view) && effect != null)
            {

                // Remove Effect
                view.Effects.Remove(effect);
            }
        }

        public static double GetRotateTo(BindableObject view)
        {
            return (double)view.GetValue(RotateToProperty);
        }

        public static void SetRotateTo(BindableObject view, double rotateTo)
        {
            view.SetValue(RotateToProperty, rotateTo);
        }

        public static readonly BindableProperty TranslateXToProperty =
            BindableProperty.CreateAttached("TranslateXTo", typeof(double), typeof(AnimationEffect), double.MinValue, propertyChanged: OnTranslateXToChanged);

        /// <summary>
        /// Same attach and remove rule as OnScaleToChanged, driven by TranslateXTo.
        /// </summary>
        private static void OnTranslateXToChanged(BindableObject bindable, object oldValue, object newValue)
        {
            View view = bindable as View;
            if (view == null)
                return;

            double value = (double)newValue;
            var effect = view.Effects.FirstOrDefault(e => e is AnimationRoutingEffect);

            if (value != double.MinValue && effect == null)
            {
                // Attach Effect
                view.Effects.Add(new AnimationRoutingEffect());
            }
            else if (!HasAnimation(view) && effect != null)
            {
                // Remove Effect
                view.Effects.Remove(effect);
            }
        }

        public static double GetTranslateXTo(BindableObject view)
        {
            return (double)view.GetValue(TranslateXToProperty);
        }

        public static void SetTranslateXTo(BindableObject view, double translateXTo)
        {
            view.SetValue(TranslateXToProperty, translateXTo);
        }

        public static readonly BindableProperty TranslateYToProperty =
            BindableProperty.CreateAttached("TranslateYTo", typeof(double), typeof(AnimationEffect), double.MinValue, propertyChanged: OnTranslateYToChanged);

        /// <summary>
        /// Same attach and remove rule as OnScaleToChanged, driven by TranslateYTo. Example:
        /// TranslateYTo alone set to 40 attaches the effect, and setting it back to double.MinValue
        /// removes it, because the other four are still unset.
        /// </summary>
        private static void OnTranslateYToChanged(BindableObject bindable, object oldValue, object newValue)
        {
            View view = bindable as View;
            if (view == null)
                return;

            double value = (double)newValue;
            var effect = view.Effects.FirstOrDefault(e => e is AnimationRoutingEffect);

            if (value != double.MinValue && effect == null)
            {
                // Attach Effect
                view.Effects.Add(new AnimationRoutingEffect());
            }
            else if (!HasAnimation(view) && effect != null)
            {
                // Remove Effect
                view.Effects.Remove(effect);
            }
        }

        public static double GetTranslateYTo(BindableObject view)
        {
            return (double)view.GetValue(TranslateYToProperty);
        }

        public static void SetTranslateYTo(BindableObject view, double translateYTo)
        {
            view.SetValue(TranslateYToProperty, translateYTo);
        }

        /// <summary>
        /// Defaults to Interpolator.Default and has no change handler, so it only stores the choice
        /// next to the effect.
        /// </summary>
        public static readonly BindableProperty InterpolatorProperty =
            BindableProperty.CreateAttached("Interpolator", typeof(Interpolator), typeof(AnimationEffect), Interpolator.Default);

        public static Interpolator GetInterpolator(BindableObject view)
        {
            return (Interpolator)view.GetValue(InterpolatorProperty);
        }

        public static void SetInterpolator(BindableObject view, Interpolator interpolator)
        {
            view.SetValue(InterpolatorProperty, interpolator);
        }
    }
}
