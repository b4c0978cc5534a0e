// Stands in for Syncfusion.SfRating.XForms (NuGet Syncfusion.Xamarin.SfRating): SfRating is a
// ContentView whose Label shows the stars; unless ReadOnly, a tap raises Value by one star and
// wraps from ItemCount back to 0. Value binds two-way. The settings only hold their colours.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfRating.XForms
{
    public class SfRating : ContentView
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRating), 0d, BindingMode.TwoWay, propertyChanged: Show);
        public static readonly BindableProperty ItemCountProperty = BindableProperty.Create(nameof(ItemCount), typeof(int), typeof(SfRating), 5, propertyChanged: Show);
        /// <summary>
        /// ItemSize, ItemSpacing and RatingSettings are only stored in this stub. The label text
        /// takes no size, spacing or colour from them, while Syncfusion's rating control draws its
        /// items with them.
        /// </summary>
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfRating), 50d);
        public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(SfRating), 5d);
        public static readonly BindableProperty ReadOnlyProperty = BindableProperty.Create(nameof(ReadOnly), typeof(bool), typeof(SfRating), false);
        public static readonly BindableProperty RatingSettingsProperty = BindableProperty.Create(nameof(RatingSettings), typeof(SfRatingSettings), typeof(SfRating));

        readonly Label label = new Label();

        public SfRating()
        {
            Show(this, null, null);
            Content = label;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => { if (IsEnabled && !ReadOnly) Value = Value >= ItemCount ? 0 : Math.Floor(Value) + 1; };
            GestureRecognizers.Add(tap);
        }

        static void Show(BindableObject b, object o, object n)
        {
            var r = (SfRating)b;
            // The mark count is rounded and then clamped to the range 0 to ItemCount, but the
            // number after the marks is printed as it is. For example, Value 2.6 with ItemCount 5
            // gives three full marks: "***-- 2.6/5".
            int full = (int)Math.Min(Math.Max(Math.Round(r.Value), 0), r.ItemCount);
            r.label.Text = new string('*', full) + new string('-', Math.Max(r.ItemCount - full, 0)) + $" {r.Value}/{r.ItemCount}";
        }

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public int ItemCount { get => (int)GetValue(ItemCountProperty); set => SetValue(ItemCountProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public bool ReadOnly { get => (bool)GetValue(ReadOnlyProperty); set => SetValue(ReadOnlyProperty, value); }
        public SfRatingSettings RatingSettings { get => (SfRatingSettings)GetValue(RatingSettingsProperty); set => SetValue(RatingSettingsProperty, value); }
    }

    public class SfRatingSettings : Element
    {
        public static readonly BindableProperty RatedFillProperty = BindableProperty.Create(nameof(RatedFill), typeof(Color), typeof(SfRatingSettings), Color.Default);
        public static readonly BindableProperty RatedStrokeProperty = BindableProperty.Create(nameof(RatedStroke), typeof(Color), typeof(SfRatingSettings), Color.Default);
        public static readonly BindableProperty UnRatedStrokeProperty = BindableProperty.Create(nameof(UnRatedStroke), typeof(Color), typeof(SfRatingSettings), Color.Default);
        public static readonly BindableProperty UnRatedStrokeWidthProperty = BindableProperty.Create(nameof(UnRatedStrokeWidth), typeof(double), typeof(SfRatingSettings), 1d);

        public Color RatedFill { get => (Color)GetValue(RatedFillProperty); set => SetValue(RatedFillProperty, value); }
        public Color RatedStroke { get => (Color)GetValue(RatedStrokeProperty); set => SetValue(RatedStrokeProperty, value); }
        public Color UnRatedStroke { get => (Color)GetValue(UnRatedStrokeProperty); set => SetValue(UnRatedStrokeProperty, value); }
        public double UnRatedStrokeWidth { get => (double)GetValue(UnRatedStrokeWidthProperty); set => SetValue(UnRatedStrokeWidthProperty, value); }
    }
}
