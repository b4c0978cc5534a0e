// Stands in for Syncfusion.Core.XForms (NuGet Syncfusion.Xamarin.Core), gradients: SfGradientView is
// a ContentView container; the brush and its stops only hold their values (nothing paints them).
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.Graphics
{
    public class SfGradientStop : Element
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SfGradientStop), Color.Default);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double Offset { get; set; }
    }

    [ContentProperty(nameof(GradientStops))]
    public class SfLinearGradientBrush
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public ObservableCollection<SfGradientStop> GradientStops { get; } = new ObservableCollection<SfGradientStop>();
    }

    public class SfGradientView : ContentView
    {
        public static readonly BindableProperty BackgroundBrushProperty = BindableProperty.Create(nameof(BackgroundBrush), typeof(SfLinearGradientBrush), typeof(SfGradientView));

        public SfLinearGradientBrush BackgroundBrush { get => (SfLinearGradientBrush)GetValue(BackgroundBrushProperty); set => SetValue(BackgroundBrushProperty, value); }
    }
}
