/*
 * Shows a page whose web view renders an HTML string passed to the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;

namespace AlleLin.Views.Pagamenti
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class webviewBelvaDor : ContentPage
    {
        public webviewBelvaDor(string html)
        {
            // Runs first because it builds the XAML controls, so webViewSan is unset before it.
            InitializeComponent();
            var htmlS = new HtmlWebViewSource();
            htmlS.Html = html;
            webViewSan.Source = htmlS;
        }
    }
}
