/*
 * Code-behind for a Xamarin.Forms page about one appointment: the constructor builds the XAML
 * layout and keeps the given appointment and contact in fields, and a Syncfusion list tap handler
 * reads the tapped row's data.
 */
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.Utenze;

using System;

using Syncfusion.ListView.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Appuntamenti.PridaNex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformazioniAppuntamentoPridaNex : ContentPage
    {
        private ResponseAppuntamentiPridaNex appuntamentoOld;
        private DatiUtenza contatto;

        public InformazioniAppuntamentoPridaNex(ResponseAppuntamentiPridaNex appuntamento, DatiUtenza contatto)
        {
            // Runs before the fields are set so the XAML-declared controls exist first.
            this.InitializeComponent();

            this.contatto = contatto;
            this.appuntamentoOld = appuntamento;
        }

        /// <summary>
        /// Exceptions are caught here because an async void handler would otherwise rethrow them on
        /// the UI thread.
        /// </summary>
        private async void ListaInformazioniAppuntamento_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var elementoCliccato = e.ItemData;
            }
            catch (Exception) { }
        }
    }
}
