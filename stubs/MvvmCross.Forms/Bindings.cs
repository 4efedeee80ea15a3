// Stand-in for the MvvmCross.Forms package: the mvx:Bi.nd attached property. Its text is
// "Target Path[, Mode=OneTime|OneWay|TwoWay]" parts separated by ';'. A property target becomes a
// Forms binding against the element's own binding context; an event target runs the command found
// at Path in the binding context when the event fires. Unknown targets and paths are ignored.
namespace MvvmCross.Forms.Bindings
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Input;
    using Xamarin.Forms;

    public static class Bi
    {
        public static readonly BindableProperty ndProperty =
            BindableProperty.CreateAttached("nd", typeof(string), typeof(Bi), null, propertyChanged: OnBindingTextChanged);

        public static string Getnd(BindableObject view)
        {
            return (string)view.GetValue(ndProperty);
        }

        public static void Setnd(BindableObject view, string value)
        {
            view.SetValue(ndProperty, value);
        }

        private static void OnBindingTextChanged(BindableObject element, object oldValue, object newValue)
        {
            foreach (var part in ((string)newValue ?? string.Empty).Split(';'))
            {
                var clauses = part.Split(',');
                var words = clauses[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length != 2)
                {
                    continue;
                }

                var mode = BindingMode.Default;
                foreach (var clause in clauses.Skip(1).Select(c => c.Trim()))
                {
                    if (clause.StartsWith("Mode=", StringComparison.Ordinal))
                    {
                        Enum.TryParse(clause.Substring("Mode=".Length).Trim(), out mode);
                    }
                }

                Bind(element, words[0], words[1], mode);
            }
        }

        private static void Bind(BindableObject element, string target, string path, BindingMode mode)
        {
            var type = element.GetType();
            if (type.GetField(target + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) is BindableProperty property)
            {
                element.SetBinding(property, new Binding(path, mode));
                // As in MvvmCross, the binding applies when the binding context arrives, so a
                // literal value that the XAML sets after Bi.nd does not outlast it.
                element.BindingContextChanged += (sender, args) => element.SetBinding(property, new Binding(path, mode));
                return;
            }

            var eventInfo = type.GetEvent(target);
            if (eventInfo != null)
            {
                var handler = new CommandHandler { Element = element, Path = path };
                var method = typeof(CommandHandler).GetMethod(nameof(CommandHandler.Run));
                var run = Delegate.CreateDelegate(eventInfo.EventHandlerType, handler, method, false);
                if (run != null)
                {
                    eventInfo.AddEventHandler(element, run);
                }
            }
        }

        private class CommandHandler
        {
            public BindableObject Element { get; set; }

            public string Path { get; set; }

            public void Run(object sender, EventArgs args)
            {
                var context = this.Element.BindingContext;
                var command = context?.GetType().GetProperty(this.Path)?.GetValue(context) as ICommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }
    }
}
