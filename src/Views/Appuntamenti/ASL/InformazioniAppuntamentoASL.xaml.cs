/*
 * Displays one ASL appointment for a contact. The constructor loads the XAML layout and keeps the
 * appointment and contact in fields, and a list tap handler reads the tapped item as an
 * appointment.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.Services;
using Syncfusion.ListView.XForms;
using AlleLin.Models.Utenze;
using AlleLin.Models.ResponseConnessioni.Asl;
namespace AlleLin.Views.Appuntamenti.ASL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformazioniAppuntamentoASL : ContentPage
    {
        private ResponseAppuntamentiAsl appuntamentoOld;
        private DatiUtenza contatto;
        public InformazioniAppuntamentoASL(ResponseAppuntamentiAsl appuntamento , DatiUtenza contatto)
        {
            // Builds the controls declared in the XAML, so it runs before any code that touches
            // them.
            InitializeComponent();
            this.contatto = contatto;
            appuntamentoOld = appuntamento;
      
        }
        private async void ListaInformazioniAppuntamento_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
           
                // Using "as" gives null instead of throwing when the tapped item is not a
                // ResponseAppuntamentiAsl.
                var appuntamento = e.ItemData as ResponseAppuntamentiAsl;
              
            }
            catch (Exception ex)
            {

            }
        }
    }
}
