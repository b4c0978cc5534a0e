using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.ViewModels.ListaStrutture;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.PopupLayout;

namespace AlleLin.Views.ListaStrutture
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaStrutturePage : ContentPage
    {		        
        /// <summary>
        /// Binding context is the ListaStruttureViewModel declared in XAML, so the constructor does
        /// not set it.
        /// </summary>
        public ListaStrutturePage ()
		{
            // Builds the popup and list declared in XAML; the popupLayoutASL_Closed handler must
            // exist in this class.
            InitializeComponent ();            
		}        
    }
}
