// Stands in for Syncfusion.Buttons.XForms (NuGet Syncfusion.Xamarin.Buttons), SfButton: a bordered
// ContentView that shows its Text in a Label (unless it was given its own Content) and, when
// tapped while enabled, runs Command(CommandParameter) and raises Clicked.
using System;
using System.Windows.Input;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : SfBorder
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfButton),
            propertyChanged: (b, o, n) => { var s = (SfButton)b; if (s.Content == null) s.Content = s.label; });
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfButton), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfButton));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfButton), 14d);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(SfButton), FontAttributes.None);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SfButton));
        public static readonly BindableProperty BackgroundGradientProperty = BindableProperty.Create(nameof(BackgroundGradient), typeof(SfLinearGradientBrush), typeof(SfButton));

        readonly Label label = new Label();

        public event EventHandler Clicked;

        public SfButton()
        {
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            label.SetBinding(Label.FontAttributesProperty, new Binding(nameof(FontAttributes), source: this));
            label.SetBinding(Label.VerticalTextAlignmentProperty, new Binding(nameof(VerticalTextAlignment), source: this));
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (!IsEnabled) return;
                if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
                Clicked?.Invoke(this, EventArgs.Empty);
            };
            GestureRecognizers.Add(tap);
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        /// <summary>
        /// The gradient is only stored here; the real SfButton paints BackgroundGradient as its
        /// background.
        /// </summary>
        public SfLinearGradientBrush BackgroundGradient { get => (SfLinearGradientBrush)GetValue(BackgroundGradientProperty); set => SetValue(BackgroundGradientProperty, value); }
    }
}
