// Stands in for Syncfusion SfBackdropPage (Syncfusion.Xamarin.SfBackdrop): a page that always
// shows its front layer and, while IsBackLayerRevealed is true, its back layer above it; a toolbar
// item (the real control's header icon) toggles the back layer.
using Xamarin.Forms;

namespace Syncfusion.XForms.Backdrop
{
    public enum RevealOption { Auto, Fixed, Fill }
    public enum EdgeShape { Curve, Flat }

    public class BackdropBackLayer : ContentView { }

    public class BackdropFrontLayer : ContentView
    {
        public static readonly BindableProperty EdgeShapeProperty = BindableProperty.Create(nameof(EdgeShape), typeof(EdgeShape), typeof(BackdropFrontLayer), EdgeShape.Curve);
        public static readonly BindableProperty LeftCornerRadiusProperty = BindableProperty.Create(nameof(LeftCornerRadius), typeof(double), typeof(BackdropFrontLayer), 0d);
        public static readonly BindableProperty RightCornerRadiusProperty = BindableProperty.Create(nameof(RightCornerRadius), typeof(double), typeof(BackdropFrontLayer), 0d);

        public EdgeShape EdgeShape { get => (EdgeShape)GetValue(EdgeShapeProperty); set => SetValue(EdgeShapeProperty, value); }
        public double LeftCornerRadius { get => (double)GetValue(LeftCornerRadiusProperty); set => SetValue(LeftCornerRadiusProperty, value); }
        public double RightCornerRadius { get => (double)GetValue(RightCornerRadiusProperty); set => SetValue(RightCornerRadiusProperty, value); }
    }

    public class SfBackdropPage : ContentPage
    {
        static BindableProperty P<T>(string name, T def = default, BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, typeof(T), typeof(SfBackdropPage), def, mode, propertyChanged: (b, o, n) => ((SfBackdropPage)b).Update());

        public static readonly BindableProperty BackLayerProperty = P<BackdropBackLayer>(nameof(BackLayer));
        public static readonly BindableProperty FrontLayerProperty = P<BackdropFrontLayer>(nameof(FrontLayer));
        public static readonly BindableProperty BackLayerViewProperty = P<View>(nameof(BackLayerView));
        public static readonly BindableProperty FrontLayerViewProperty = P<View>(nameof(FrontLayerView));
        public static readonly BindableProperty IsBackLayerRevealedProperty = P(nameof(IsBackLayerRevealed), false, BindingMode.TwoWay);
        public static readonly BindableProperty BackLayerRevealOptionProperty = P(nameof(BackLayerRevealOption), RevealOption.Auto);
        public static readonly BindableProperty OpenIconProperty = P<ImageSource>(nameof(OpenIcon));
        public static readonly BindableProperty CloseIconProperty = P<ImageSource>(nameof(CloseIcon));

        readonly ContentView back = new ContentView(), front = new ContentView();
        readonly ToolbarItem toggle = new ToolbarItem();

        public SfBackdropPage()
        {
            toggle.Clicked += (s, e) => IsBackLayerRevealed = !IsBackLayerRevealed;
            ToolbarItems.Add(toggle);
            Content = new StackLayout { Spacing = 0, Children = { back, front } };
            Update();
        }

        public BackdropBackLayer BackLayer { get => (BackdropBackLayer)GetValue(BackLayerProperty); set => SetValue(BackLayerProperty, value); }
        public BackdropFrontLayer FrontLayer { get => (BackdropFrontLayer)GetValue(FrontLayerProperty); set => SetValue(FrontLayerProperty, value); }
        public View BackLayerView { get => (View)GetValue(BackLayerViewProperty); set => SetValue(BackLayerViewProperty, value); }
        public View FrontLayerView { get => (View)GetValue(FrontLayerViewProperty); set => SetValue(FrontLayerViewProperty, value); }
        public bool IsBackLayerRevealed { get => (bool)GetValue(IsBackLayerRevealedProperty); set => SetValue(IsBackLayerRevealedProperty, value); }
        public RevealOption BackLayerRevealOption { get => (RevealOption)GetValue(BackLayerRevealOptionProperty); set => SetValue(BackLayerRevealOptionProperty, value); }
        public ImageSource OpenIcon { get => (ImageSource)GetValue(OpenIconProperty); set => SetValue(OpenIconProperty, value); }
        public ImageSource CloseIcon { get => (ImageSource)GetValue(CloseIconProperty); set => SetValue(CloseIconProperty, value); }

        // The navigation bar's title view, as NavigationPage.TitleView.
        public View TitleView { get => NavigationPage.GetTitleView(this); set => NavigationPage.SetTitleView(this, value); }

        void Update()
        {
            back.Content = BackLayerView ?? BackLayer;
            front.Content = FrontLayerView ?? FrontLayer;
            // BackLayerRevealOption and the front layer's edge shape and corner radii are stored
            // but ignored here. The real page sizes the revealed back layer by that option and
            // draws the front layer's edge.
            back.IsVisible = IsBackLayerRevealed;
            toggle.Text = IsBackLayerRevealed ? "Chiudi" : "Apri";
            toggle.IconImageSource = IsBackLayerRevealed ? CloseIcon : OpenIcon;
        }
    }
}
