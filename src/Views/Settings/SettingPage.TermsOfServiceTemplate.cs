/*
 * Supplies a data template whose content is a 300-by-300 web view that shows the page at the bound
 * context's UrlTerminiServizio property.
 */
using AlleLin.Views.PopUpUtility;
using AlleLin.ViewModels;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Settings
{
    public partial class SettingPage : ContentPage
    {
        private DataTemplate CreateTermsOfServiceTemplate()
        {
            // The factory runs each time the template creates content, so every templated item
            // gets its own web view.
            return new DataTemplate(() =>
            {
                var webView = new WebView
                {
                    HeightRequest = 300d,
                    WidthRequest = 300d
                };
                // The path is resolved against whatever binding context the host assigns to the
                // created view.
                webView.SetBinding(WebView.SourceProperty, "UrlTerminiServizio", BindingMode.TwoWay);
                return webView;
            });
        }
    }
}
