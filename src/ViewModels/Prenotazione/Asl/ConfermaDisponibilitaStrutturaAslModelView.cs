/*
 * Shows the bookable slots for one facility and lets the user move to that facility's next
 * availability, either the earliest one or one starting from a date chosen in a picker. The
 * constructor stores the first slot list and wires the commands. Each later search calls the same
 * availability service and passes its data through ControlloPrestazioni, which is the only method
 * here that replaces EsamiDisponibili. Both searches set IsBusy and show an alert when the service
 * reports an error.
 */
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Services;
using AlleLin.Views.Prenotazione.Asl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.Asl
{
    public class ConfermaDisponibilitaStrutturaAslModelView : TemplateConfermaDisponibilitaAslViewModel
    {
        #region Variables
        /// <summary>
        /// Backing field for EsamiDisponibili; it keeps the last non-empty slot list, because empty
        /// results never overwrite it.
        /// </summary>
        protected List<ResponseAppuntamentiPrenotazioneAsl> _esamiDisponibili;
        protected List<ResponseAppuntamentiPrenotazioneAsl> response;
        #endregion
        #region Constructor
        public ConfermaDisponibilitaStrutturaAslModelView(List<ResponseAppuntamentiPrenotazioneAsl> response, ResponseStruttureErogatriciAsl struttura)
        {
            // With a null list nothing is set up, so the commands declared in this class stay null
            // and no slots are bound.
            if (response != null)
            {
                // This page hides the refuse-availability block and shows the next-availability
                // block, the reverse of what the first-availability page sets.
                IsVisibleStakRifiutaDisponibilita = false;
                IsVisibleStackProssimaDisp = true;
                this.response = response;
                ProssimaDisponibilitaCommand = new Command(ProssimaDisponibilitaMetod);
                ProssimaDisponibilitaDataCommand = new Command(ProssimaDataMetod);
                AperturaPickerCommand = new Command(ProssimaDisponibilitaDataMetod);
                ConfermaAppuntamentoCommand = new Command(ConfermaAppuntamentoMetod);
                ControlloPrestazioni(response);
            }
        }
        #endregion

        #region Properties
        public List<ResponseAppuntamentiPrenotazioneAsl> EsamiDisponibili { get { return _esamiDisponibili; } set
            {
                _esamiDisponibili = value;
                NotifyPropertyChanged("EsamiDisponibili");
            }
        }
        #endregion

        #region Commands
        public Command ConfermaAppuntamentoCommand { get; set; }
        public Command ProssimaDisponibilitaCommand { get; set; }
        public Command ProssimaDisponibilitaDataCommand { get; set; }
        #endregion

        #region Methods
        protected void ControlloPrestazioni(List<ResponseAppuntamentiPrenotazioneAsl> response)
        {
            // An empty list is ignored, so a search with no results leaves the previous slots on
            // screen instead of clearing them.
            if (response.Count > 0)
            {
                EsamiDisponibili = response;
            }
        }
        public async void ProssimaDisponibilitaMetod(object obj)
        {
            try
            {
                IsBusy = true;

                // Passes an empty date string, while ProssimaDataMetod passes the date picked by
                // the user to the same service call.
                var response = await Connessioni.RicercaProssimaDisponibilitaStrutturaAsl("").ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(response.errore))
                {
                    ControlloPrestazioni(response.data);
                    IsBusy = false;

                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception e) { await DisplayAlertStatic.DisplayAllertCatch(e.Message, "Prossima Disponibilita method",true); IsBusy = false; }

        }
        public async void ProssimaDataMetod(object dataSelezionata)
        {
            try
            {
                // A null argument does nothing and leaves IsBusy as it was.
                if (dataSelezionata != null)
                {
                    IsBusy = true;
                    // The picker value is read as year, month, day, in that order, and the string is built
                    // as day/month/year.
                    ObservableCollection<object> picker = (dataSelezionata as Syncfusion.SfPicker.XForms.SelectionChangedEventArgs).NewValue as ObservableCollection<object>;
                    // A null picker element leaves an empty segment in Data, such as "/M/Y". An
                    // argument that is not a picker selection event makes the cast yield null, and
                    // the indexing then throws into the catch block.
                    Data = picker[2]?.ToString() + "/" + picker[1]?.ToString() + "/" + picker[0]?.ToString();
                    var response = await Connessioni.RicercaProssimaDisponibilitaStrutturaAsl(Data).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        ControlloPrestazioni(response.data);
                        IsBusy = false;
                        // Returning here skips the second IsBusy reset after the if/else.
                        return;
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                    }

                    IsBusy = false;
                }
            }
            catch (Exception e) { await DisplayAlertStatic.DisplayAllertCatch(e.Message, "Prossima Data method", true); IsBusy = false; }


        }
        #endregion
    }
}
