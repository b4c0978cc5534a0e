// Stands in for Syncfusion.Core.XForms (NuGet Syncfusion.Xamarin.Core), SfTextInputLayout: a
// ContentView that shows its Hint, then its InputView (the Entry given as content), then ErrorText
// while HasError. The password toggle and container type are only kept as values.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType { Filled }

    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty HintProperty = BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout));
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(SfTextInputLayout));
        public static readonly BindableProperty HasErrorProperty = BindableProperty.Create(nameof(HasError), typeof(bool), typeof(SfTextInputLayout), false);
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = BindableProperty.Create(nameof(EnablePasswordVisibilityToggle), typeof(bool), typeof(SfTextInputLayout), false);
        public static readonly BindableProperty ContainerTypeProperty = BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);
        public static readonly BindableProperty InputViewProperty = BindableProperty.Create(nameof(InputView), typeof(View), typeof(SfTextInputLayout),
            propertyChanged: (b, o, n) =>
            {
                var children = ((SfTextInputLayout)b).stack.Children;
                if (o != null) children.Remove((View)o);
                if (n != null) children.Insert(1, (View)n);
            });

        readonly StackLayout stack;

        public SfTextInputLayout()
        {
            var hint = new Label();
            hint.SetBinding(Label.TextProperty, new Binding(nameof(Hint), source: this));
            var error = new Label { TextColor = Color.Red };
            error.SetBinding(Label.TextProperty, new Binding(nameof(ErrorText), source: this));
            error.SetBinding(IsVisibleProperty, new Binding(nameof(HasError), source: this));
            Content = stack = new StackLayout { Spacing = 0, Children = { hint, error } };
        }

        public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public bool EnablePasswordVisibilityToggle { get => (bool)GetValue(EnablePasswordVisibilityToggleProperty); set => SetValue(EnablePasswordVisibilityToggleProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public View InputView { get => (View)GetValue(InputViewProperty); set => SetValue(InputViewProperty, value); }
    }
}
