/*
 * View model for a list of bookable service names that a page binds to. The parameterless
 * constructor fetches the names from Connessioni.PrestazioniErogabili on a background task. The
 * other constructor takes a list that is already loaded. IsBusy is raised while the list is being
 * set. Both properties call NotifyPropertyChanged, so the bound view refreshes when either one is
 * replaced.
 */
using AlleLin.Models;
using AlleLin.Services;
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.PrestazioniPrenotabili
{
    /// <summary>
    /// Preserve(AllMembers) stops the Xamarin linker from stripping members that are reached only
    /// through data binding.
    /// </summary>
    [Preserve(AllMembers = true)]
    [DataContract]
    public class PrestazioniPrenotabiliViewModel: BaseViewModel
    {

        bool _isBusy = false;

        /// <summary>
        /// Starts as an empty collection, so the binding has a non-null list before the fetch
        /// completes or if it fails.
        /// </summary>
        ObservableCollection<string> _listaPrestazioniPrenotabili = new ObservableCollection<string>();

        public PrestazioniPrenotabiliViewModel()
        {
            try
            {
                IsBusy = true;

                // The task is not awaited, so the constructor returns at once and the list arrives
                // later through the property notification.
                Task.Run( async () =>
                {
                    Response<ObservableCollection<string>> responsePrestazioniPrenotabili = await Connessioni.PrestazioniErogabili().ConfigureAwait(true);

                    // An empty or whitespace errore counts as success; if errore has text, data is
                    // ignored and the list stays as it was.
                    if (String.IsNullOrWhiteSpace(responsePrestazioniPrenotabili.errore))
                    {
                        ListaPrestazioniPrenotabili = responsePrestazioniPrenotabili.data;

                    }
                    else
                    {
                        // The alert is dispatched to the main thread because dialogs must be shown
                        // on the UI thread.
                        await Device.InvokeOnMainThreadAsync(async () =>
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(responsePrestazioniPrenotabili.errore).ConfigureAwait(true);
                        }).ConfigureAwait(true);
                    }

                    // Cleared after both the success branch and the error branch.
                    IsBusy = false;

                }).ConfigureAwait(true);
            }
            catch(Exception ex)
            {
                DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Costruttore prestazioni prenotabili").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Used when the caller already holds the names, so no network call is made and IsBusy goes
        /// true and then false within this call.
        /// </summary>
        public PrestazioniPrenotabiliViewModel(ObservableCollection<string> response)
        {
            try
            {
                IsBusy = true;

                ListaPrestazioniPrenotabili = response;

                IsBusy = false;
            }

            catch (Exception ex)
            {
                DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Costruttore prestazioni prenotabili").ConfigureAwait(true);
            }
        
        }

        public ObservableCollection<string> ListaPrestazioniPrenotabili
        {
            get { return _listaPrestazioniPrenotabili; }
            // Replacing the whole collection raises a property change, so the bound list re-reads
            // the new instance.
            set
            {
                _listaPrestazioniPrenotabili = value;
                NotifyPropertyChanged("ListaPrestazioniPrenotabili");
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
    }
}
