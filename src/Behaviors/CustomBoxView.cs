/*
 * Two panel-background controls: a BoxView subclass that carries five shadow settings as bindable
 * properties, so XAML, bindings and styles can set them, and a Frame subclass that adds nothing
 * but a type of its own. Neither class holds drawing code; here the values are only stored.
 */
using Xamarin.Forms;

namespace AlleLin.Behaviors
{
    /// <summary>
    /// iOS panel background with a drop shadow; the shadow values are drawn by the iOS renderer.
    /// </summary>
    public class CustomBoxView : BoxView
    {
        /// <summary>
        /// Each property is registered with CustomBoxView as owner and a default of Color.Default
        /// or zero, so an unset box has no offset, no radius and zero opacity.
        /// </summary>
        public static readonly BindableProperty ShadowColorProperty = BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(CustomBoxView), Color.Default);
        public static readonly BindableProperty ShadowOpacityProperty = BindableProperty.Create(nameof(ShadowOpacity), typeof(float), typeof(CustomBoxView), 0f);
        public static readonly BindableProperty ShadowRadiusProperty = BindableProperty.Create(nameof(ShadowRadius), typeof(float), typeof(CustomBoxView), 0f);
        public static readonly BindableProperty OffsetXProperty = BindableProperty.Create(nameof(OffsetX), typeof(int), typeof(CustomBoxView), 0);
        public static readonly BindableProperty OffsetYProperty = BindableProperty.Create(nameof(OffsetY), typeof(int), typeof(CustomBoxView), 0);

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue; bindings and styles set the
        /// bindable property directly, so logic added inside a setter would not run for values set
        /// that way.
        /// </summary>
        public Color ShadowColor { get => (Color)GetValue(ShadowColorProperty); set => SetValue(ShadowColorProperty, value); }
        public float ShadowOpacity { get => (float)GetValue(ShadowOpacityProperty); set => SetValue(ShadowOpacityProperty, value); }
        public float ShadowRadius { get => (float)GetValue(ShadowRadiusProperty); set => SetValue(ShadowRadiusProperty, value); }
        public int OffsetX { get => (int)GetValue(OffsetXProperty); set => SetValue(OffsetXProperty, value); }
        public int OffsetY { get => (int)GetValue(OffsetYProperty); set => SetValue(OffsetYProperty, value); }
    }

    /// <summary>
    /// Android panel background; the Android renderer draws its shadow.
    /// </summary>
    public class CustomFrame : Frame
    {
    }
}
