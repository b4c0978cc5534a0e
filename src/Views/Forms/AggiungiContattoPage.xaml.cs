/*
 * Code-behind for a contact form that copies each picker's chosen item into the bound view model
 * as text: nationality and civil status by description, province and municipality by name.
 */
using System;
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.ViewModels.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AlleLin.Views.Forms;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AggiungiContattoPage : ContentPage {
    public AggiungiContattoPage() {
        InitializeComponent();
    }

    // Each list choice hands the view model (AggiungiContattoViewModel when adding,
    // EditContactViewModel when editing) the name it looks the codes up by.
    private dynamic ViewModel => BindingContext;

    /// <summary>
    /// When nothing is selected, or the item is not of the cast type, the ?. operator writes null
    /// instead of throwing.
    /// </summary>
    private void Cittadinanza_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.Cittadinanza = (((Picker)sender).SelectedItem as ResponseNazione)?.descrizione;

    private void Provincia_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.ProvinciaResidenza = (((Picker)sender).SelectedItem as ResponseProvincie)?.provincia;

    /// <summary>
    /// Because ViewModel is dynamic, the property is resolved at run time, so a binding context
    /// without it throws a binder exception.
    /// </summary>
    private void Comune_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.ComuneResidenza = (((Picker)sender).SelectedItem as ResponseComuni)?.nome;

    private void StatoCivile_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.StatoCivile = (((Picker)sender).SelectedItem as ResponseStatoCivile)?.descrizione;
}
