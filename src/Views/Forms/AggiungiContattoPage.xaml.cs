using AlleLin.Models;
using AlleLin.ViewModels.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AlleLin.Views.Forms;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AggiungiContattoPage : ContentPage {
    public AggiungiContattoPage() {
        // Builds the controls declared in the XAML; named elements stay null until this runs.
        InitializeComponent();
    }
}
