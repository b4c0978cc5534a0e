/*
 * Shows a Xamarin.Forms empty-state message: the constructor loads the compiled XAML and then sets
 * the binding context to a view model built from the given title, description and image strings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.ErrorAndEmpty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoItemPage : ContentView
    {
        public NoItemPage(string titolo, string descrizione,string image)
        {
            InitializeComponent();

            // The three constructor arguments are passed unchanged, in the same order, to the view
            // model.
            BindingContext = new ViewModels.ErrorAndEmpty.NoItemPageViewModel(titolo, descrizione, image);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }
    }
}
