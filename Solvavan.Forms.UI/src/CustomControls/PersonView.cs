using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// Shows ViewModel through the template that TemplateSelector picks for it.
    /// </summary>
    public class PersonView : ContentView
    {
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(object), typeof(PersonView),
                propertyChanged: (bindable, oldValue, newValue) => ((PersonView)bindable).LoadContent());

        public static readonly BindableProperty TemplateSelectorProperty =
            BindableProperty.Create(nameof(TemplateSelector), typeof(DataTemplateSelector), typeof(PersonView),
                propertyChanged: (bindable, oldValue, newValue) => ((PersonView)bindable).LoadContent());

        public object ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public DataTemplateSelector TemplateSelector
        {
            get => (DataTemplateSelector)GetValue(TemplateSelectorProperty);
            set => SetValue(TemplateSelectorProperty, value);
        }

        void LoadContent()
        {
            if (ViewModel != null)
                Content = TemplateSelector?.SelectTemplate(ViewModel, this)?.CreateContent() as View;
        }
    }
}
