/*
 * Builds the contact list screen from data already held in the static DatiContatti holder. The
 * constructor copies the main user's name, tags each contact with the first character of its
 * surname and publishes a copy of the list sorted by that character. Two commands open a
 * DettagliContatto page bound either to the tapped contact or to the main user. Before the page
 * opens, they write "Non disponibile" into blank email and phone fields so the page shows a
 * placeholder. The contact objects are shared with DatiContatti, so every field change made here
 * is visible wherever those objects are used.
 */
using AlleLin.Models.StaticClass;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Contacts;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Contacts
{
    public class ContactsViewModel : BaseViewModel
    {
        //Lista
        private ObservableCollection<DatiUtenza> _listaContatti = new ObservableCollection<DatiUtenza>();

        /// <summary>
        /// Holds the same object as DatiContatti.UtenzaPrincipale; VaiPaginaUtentePrincipale binds
        /// the details page directly to it.
        /// </summary>
        private DatiUtenza responseDatiContattoPrincipale;

        public ObservableCollection<DatiUtenza> ListaContatti
        {
            get
            {
                return _listaContatti;
            }
            // Assigning a new collection raises the change so a bound list switches to the new
            // instance.
            set { _listaContatti = value; NotifyPropertyChanged("ListaContatti"); }
        }

        private string _cognome = "";
        public string Cognome
        {
            get { return _cognome; }
            set { _cognome = value; NotifyPropertyChanged("Cognome"); }
        }

        private string _nome = "";
        public string Nome
        {
            get { return _nome; }
            set { _nome = value; NotifyPropertyChanged("Nome"); }
        }

        //Costruttore
        public ContactsViewModel()
        {
            // The two commands are created last, so if any earlier step throws, the alert is shown
            // and DettagliContatto and DettagliUtentePrincipale stay null.
            try
            {
                responseDatiContattoPrincipale = DatiContatti.UtenzaPrincipale;
                Cognome = DatiContatti.UtenzaPrincipale.cognome;
                Nome = DatiContatti.UtenzaPrincipale.nome;

                //Ricevimento dati contatti
                _listaContatti = DatiContatti.ListaContatti;

                // An empty or null surname gets a blank sorting character and sorts first.
                // The loop writes into the same objects held by
                // DatiContatti.ListaContatti.
                for (int i = 0; i < _listaContatti.Count; i++)
                {
                    // Sorting compares char values ordinally, and OrderBy keeps ties in their list
                    // order. For example, the surnames "Rossi", "" and "bianchi" get ' ', 'R' and
                    // 'b', so the sorted order is "", "Rossi", "bianchi", because uppercase
                    // letters come before lowercase ones.
                    _listaContatti[i].letteraOrdinamentoContatti = string.IsNullOrEmpty(_listaContatti[i].cognome) ? ' ' : _listaContatti[i].cognome[0];
                }
                // In base alla lettera faccio l'ordinamento
                // Scorro in base alle lettere
                ListaContatti = new ObservableCollection<DatiUtenza>(_listaContatti.OrderBy(x => x.letteraOrdinamentoContatti).ToList());
                DettagliContatto = new Command(VaiPaginaDettagli);
                DettagliUtentePrincipale = new Command(VaiPaginaUtentePrincipale);
            }
            catch (System.Exception ee)
            {
                DisplayAlertStatic.DisplayAllertCatch(ee.Message, "Costruttore contatti", false).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Opens a DettagliContatto page constructed with true and bound to the main user. The
        /// placeholders written here stay on the shared object after navigation, so later reads of
        /// these fields see "Non disponibile" rather than a blank value.
        /// </summary>
        public async void VaiPaginaUtentePrincipale()
        {
            DettagliContatto pageDettagli = new DettagliContatto(true);

            if (string.IsNullOrWhiteSpace(responseDatiContattoPrincipale.email))
            {
                responseDatiContattoPrincipale.email = "Non disponibile";
            }
            if(string.IsNullOrWhiteSpace(responseDatiContattoPrincipale.numeroCellulare))
            {
                responseDatiContattoPrincipale.numeroCellulare = "Non disponibile";
            }
            if (string.IsNullOrWhiteSpace(responseDatiContattoPrincipale.numeroFisso))
            {
                responseDatiContattoPrincipale.numeroFisso = "Non disponibile";
            }
            pageDettagli.BindingContext = responseDatiContattoPrincipale;
            await Application.Current.MainPage.Navigation.PushAsync(pageDettagli).ConfigureAwait(false);
            //nuova finestra
        }

        //Va ai dettagli contatto
        public async void VaiPaginaDettagli(object obj)
        {
            // A null parameter, or one that is not a DatiUtenza, yields null, and the method then
            // does nothing.
            DatiUtenza datiUtenteSelezionato = obj as DatiUtenza;
            
            if (datiUtenteSelezionato!=null)
            {
                DettagliContatto pageDettagli = new DettagliContatto(false);
                if (string.IsNullOrWhiteSpace(datiUtenteSelezionato.email))
                {
                    datiUtenteSelezionato.email = "Non disponibile";
                }
                if(string.IsNullOrWhiteSpace(datiUtenteSelezionato.numeroCellulare))
                {
                    datiUtenteSelezionato.numeroCellulare = "Non disponibile";
                }
                if (string.IsNullOrWhiteSpace(datiUtenteSelezionato.numeroFisso))
                {
                    datiUtenteSelezionato.numeroFisso = "Non disponibile";
                }
                pageDettagli.BindingContext = datiUtenteSelezionato;
                // Execution resumes here once PushAsync completes, which happens after the page is
                // shown, not when it is closed.
                await Application.Current.MainPage.Navigation.PushAsync(pageDettagli).ConfigureAwait(false);
                //nuova finestra
                if (datiUtenteSelezionato.email == "Non disponibile")
                {
                    // Each placeholder is turned back into an empty string so the model holds a
                    // blank value again; a field that was only whitespace before comes back as "".
                    datiUtenteSelezionato.email = "";
                    
                }
                if (datiUtenteSelezionato.numeroCellulare == "Non disponibile")
                {
                    datiUtenteSelezionato.numeroCellulare = "";
                }
                if (datiUtenteSelezionato.numeroFisso == "Non disponibile")
                {
                    datiUtenteSelezionato.numeroFisso = "";
                }

            }

        }
        /// <summary>
        /// Runs VaiPaginaDettagli with the command parameter, which is expected to be the selected
        /// DatiUtenza.
        /// </summary>
        public Command DettagliContatto { get; set; }
        /// <summary>
        /// Runs VaiPaginaUtentePrincipale; any command parameter is ignored.
        /// </summary>
        public Command DettagliUtentePrincipale { get; set; }
    }
}
