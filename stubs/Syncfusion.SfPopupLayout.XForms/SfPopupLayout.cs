// Stands in for Syncfusion SfPopupLayout (Syncfusion.Xamarin.SfPopupLayout): opening the popup
// pushes a modal page built from PopupView's templates; closing it, or popping that page, ends it.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public enum RelativePosition { AlignTop }
    public enum AutoSizeMode { None, Height }
    public enum AnimationMode { Zoom }

    public class PopupView : ContentView
    {
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(PopupView));
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(PopupView));
        public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(PopupView), true);
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(PopupView), true);
        /// <summary>
        /// ShowCloseButton, AutoSizeMode and AnimationMode are only stored in this stub. It draws
        /// no close button, does not size the popup to its content and plays no zoom animation,
        /// unlike Syncfusion's popup.
        /// </summary>
        public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(PopupView), true);
        public static readonly BindableProperty AutoSizeModeProperty = BindableProperty.Create(nameof(AutoSizeMode), typeof(AutoSizeMode), typeof(PopupView), AutoSizeMode.None);
        public static readonly BindableProperty AnimationModeProperty = BindableProperty.Create(nameof(AnimationMode), typeof(AnimationMode), typeof(PopupView), AnimationMode.Zoom);

        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public bool ShowHeader { get => (bool)GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }
        // The app hides the footer everywhere, so no accept/decline buttons are drawn.
        public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
        public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
        public AutoSizeMode AutoSizeMode { get => (AutoSizeMode)GetValue(AutoSizeModeProperty); set => SetValue(AutoSizeModeProperty, value); }
        public AnimationMode AnimationMode { get => (AnimationMode)GetValue(AnimationModeProperty); set => SetValue(AnimationModeProperty, value); }
    }

    // The page's own content stays as Content; the popup shows as a modal page over the app.
    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfPopupLayout)b).Sync());
        public static readonly BindableProperty PopupViewProperty = BindableProperty.Create(nameof(PopupView), typeof(PopupView), typeof(SfPopupLayout), null,
            propertyChanged: (b, o, n) => ((SfPopupLayout)b).Adopt((PopupView)n));
        /// <summary>
        /// RelativePosition is stored but never read. The popup here always fills a modal page
        /// instead of being placed relative to a view.
        /// </summary>
        public static readonly BindableProperty RelativePositionProperty = BindableProperty.Create(nameof(RelativePosition), typeof(RelativePosition), typeof(SfPopupLayout), RelativePosition.AlignTop);

        ContentPage page;
        Page window;

        public SfPopupLayout() => PopupView = new PopupView();

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public PopupView PopupView { get => (PopupView)GetValue(PopupViewProperty); set => SetValue(PopupViewProperty, value); }
        public RelativePosition RelativePosition { get => (RelativePosition)GetValue(RelativePositionProperty); set => SetValue(RelativePositionProperty, value); }

        public event EventHandler Closed;

        public void Show() => IsOpen = true;

        void Adopt(PopupView view)
        {
            if (view != null) SetInheritedBindingContext(view, BindingContext);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Adopt(PopupView);
            if (page != null) page.BindingContext = BindingContext;
        }

        void Sync()
        {
            if (IsOpen && page == null) Open();
            else if (!IsOpen && page != null) Close();
        }

        void Open()
        {
            var app = Application.Current;
            if (app?.MainPage == null) return;
            var view = PopupView;
            var body = new StackLayout();
            if (view?.ShowHeader == true && view.HeaderTemplate?.CreateContent() is View header) body.Children.Add(header);
            if (view?.ContentTemplate?.CreateContent() is View content) body.Children.Add(content);
            page = new ContentPage { BindingContext = BindingContext, Content = new ScrollView { Content = body } };
            window = app.MainPage;
            app.ModalPopped += OnModalPopped;
            var shown = page;
            OnMainThread(() => app.MainPage.Navigation.PushModalAsync(shown));
        }

        void Close()
        {
            var shown = page;
            Finish();
            var nav = Application.Current?.MainPage?.Navigation;
            OnMainThread(() => nav?.ModalStack.LastOrDefault() == shown ? nav.PopModalAsync() : null);
            Closed?.Invoke(this, EventArgs.Empty);
        }

        // The modal page was popped from outside (the back key): the popup is closed. When the app
        // replaced its main page the popup just goes away with the old window: nobody closed it.
        void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            if (e.Modal != page) return;
            Finish();
            if (Application.Current.MainPage != window) return;
            IsOpen = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        void Finish()
        {
            Application.Current.ModalPopped -= OnModalPopped;
            page = null;
        }

        static void OnMainThread(Func<System.Threading.Tasks.Task> action)
        {
            if (Device.IsInvokeRequired) Device.BeginInvokeOnMainThread(() => action());
            else action();
        }
    }
}
