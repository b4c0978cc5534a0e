// Stands in for Syncfusion.Buttons.XForms (NuGet Syncfusion.Xamarin.Buttons), ToggleButton/SfCheckBox
// and SfSwitch: ContentViews with a Label that shows the text and state; a tap (while enabled)
// flips IsChecked / IsOn, which bind two-way. SfSwitch raises StateChanged on every IsOn change.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class ToggleButton : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ToggleButton), propertyChanged: Show);
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(ToggleButton), false, BindingMode.TwoWay, propertyChanged: Show);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ToggleButton), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ToggleButton));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ToggleButton), 14d);
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(ToggleButton), Color.Default);
        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(ToggleButton), Color.Default);

        readonly Label label = new Label { Text = "[ ]" };

        public ToggleButton()
        {
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            Content = label;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => { if (IsEnabled) IsChecked = !IsChecked; };
            GestureRecognizers.Add(tap);
        }

        static void Show(BindableObject b, object o, object n)
        {
            var t = (ToggleButton)b;
            t.label.Text = (t.IsChecked ? "[x] " : "[ ] ") + t.Text;
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        /// <summary>
        /// A plain bool here, unlike the real SfCheckBox, whose IsChecked is nullable and uses null
        /// for the indeterminate state.
        /// </summary>
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        /// <summary>
        /// Neither colour reaches the label; the real controls paint the checked and unchecked
        /// states with them.
        /// </summary>
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
        public Color UncheckedColor { get => (Color)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }
    }

    public class SfCheckBox : ToggleButton { }

    /// <summary>
    /// Carries no values here; the real arguments report the new state.
    /// </summary>
    public class SwitchStateChangedEventArgs : EventArgs { }

    public class SfSwitch : ContentView
    {
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool), typeof(SfSwitch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var s = (SfSwitch)b;
                s.label.Text = (bool)n ? "[on]" : "[off]";
                s.StateChanged?.Invoke(s, new SwitchStateChangedEventArgs());
            });

        readonly Label label = new Label { Text = "[off]" };

        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;

        public SfSwitch()
        {
            Content = label;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => { if (IsEnabled) IsOn = !IsOn; };
            GestureRecognizers.Add(tap);
        }

        public bool IsOn { get => (bool)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
    }
}
