/*
 * Shared text for alerts and prompts, kept as settable static string properties. Some start from
 * literals written here, others from members of the MessaggiApp and MessaggiAppError classes, and
 * four start null. All the initializers run once, when the class is first used, so each property
 * holds the value read at that moment. Any caller can overwrite a property, and the new text is
 * then seen by every later reader in the process.
 */
namespace AlleLin.Models.ClasseVocabolario
{
    public static class Vocabolario
    {
        /// <summary>
        /// The defaults from here to textLabelAsl are literals, so they do not follow the resource
        /// classes.
        /// </summary>
        public static string  headerAllert { get; set; } = "Attenzione";
        public static string headerSuccesso{ get; set; } = "Congratulazioni";
        public static string messaggioErroreGenerico { get; set; }  = "Errore generico riavviare l'app";
        public static string ErroreInesperato { get; set; } = "Errore inaspettato, riprova";
        public static string messaggioSuccesso { get; set; }  = "Operazione riuscita";
        public static string messaggioSuccessoDownload { get; set; } = "PDF scaricato correttamente";
        public static string textHeaderAsl { get; set; } = "Acceso per i servizi ASL";
        public static string textLabelAsl { get; set; } = "Inserisci le tue credenziali di accesso per i servizi ASL";
        /// <summary>
        /// This reads MessaggioNonRimborso, a member whose name differs from the property's name.
        /// </summary>
        public static string messaggioPrePagamento { get; set; } = AlleLin.StringResources.MessaggiApp .MessaggioNonRimborso;
        /// <summary>
        /// This text ends with no colon or newline, unlike the next two.
        /// </summary>
        public static string PrestazioniNonDisponibiliParziale { get; set; } = "Le seguenti prestazioni non sono disponibili";
        /// <summary>
        /// This text and the next one end with a newline, so any text appended after them starts on
        /// a new line.
        /// </summary>
        public static string PrestazioniNonErogabiliDallaStrutturaControlloImpegnativa { get; set; } = "Le seguenti prestazioni non sono erogabili dalla struttura: \n";
        public static string PrestazioneNonErogabileDallaStrutturaControlloImpegnativa { get; set; } = "La seguente prestazione non è erogabile dalla struttura: \n";
        /// <summary>
        /// There is no initializer, so this stays null until code assigns it; readers must either
        /// wait for it to be set or handle null.
        /// </summary>
        public static string messaggioPrePrenotazione { get; set; }
        public static string messaggioNessunaPrestazione { get; set; } = "NESSUNA PRESTAZIONE DISPONIBILE DA QUESTA STRUTTURA";
        /// <summary>
        /// The value is copied from MessaggiApp when the class initializes. If reading any such
        /// member throws, the whole class fails to initialize, and every later access throws
        /// TypeInitializationException.
        /// </summary>
        public static string MessaggioAnnullaPrenotazionePending { get; set; } = AlleLin.StringResources.MessaggiApp.MessaggioAnnullaPrenotazionePending;
        /// <summary>
        /// PrestazioniCyriDex copies this value as the default messaggioClick of each new instance,
        /// so reassigning it here changes only instances created afterwards.
        /// </summary>
        public static string MessaggioCambiaPrestazioneReparto { get; set; } = AlleLin.StringResources.MessaggiApp.MessaggioCambiaPrestazioneReparto;
        public static string MessaggioConnessione { get; set; } = AlleLin.StringResources.MessaggiApp .MessaggioConnessione;
        public static string AgendaOspedalieraFinita { get; set; } = AlleLin.StringResources.MessaggiApp .AgendaOspedalieraFinita;
        public static string AnnullamentoPrenotazioneDomanda { get; set; } = AlleLin.StringResources.MessaggiApp .AnnullamentoPrenotazioneDomanda;
        /// <summary>
        /// This also starts null until it is assigned.
        /// </summary>
        public static string avvisoHome { get; set; }
        public static string CodiciImpegnativaErrati { get; set; } = AlleLin.StringResources.MessaggiApp.CodiciImpegnativaErrati;
        public static string ContattoAggiuntoCorrettamente { get; set; } =AlleLin.StringResources.MessaggiApp .ContattoAggiuntoCorrettamente;
        public static string DomandaAvviareProceduraSpostamento { get; set; } = AlleLin.StringResources.MessaggiApp .DomandaAvviareProceduraSpostamento;
        public static string DomandaConfermaPrenotazione { get; set; } = AlleLin.StringResources.MessaggiApp.DomandaConfermaPrenotazione;
        public static string DomandaEliminareContatto { get; set; } = AlleLin.StringResources.MessaggiApp .DomandaEliminareContatto;
        public static string DomandaInvioEmailDatiUtente { get; set; }= AlleLin.StringResources.MessaggiApp .DomandaInvioEmailDatiUtente;
        public static string DomandaPending { get; set; } =AlleLin.StringResources.MessaggiApp .DomandaPending;
        public static string DomandaPerditaPrioritaAssegnataMedico { get; set; } = AlleLin.StringResources.MessaggiApp .DomandaPerditaPrioritaAssegnataMedico;
        public static string ErrorSpostamento { get; set; }= AlleLin.StringResources.MessaggiApp.ErrorSpostamento;
        public static string ManutenzioneStrutturaScelta { get; set; } = AlleLin.StringResources.MessaggiApp.ManutenzioneStrutturaScelta;
        public static string ManutenzioneTutteLeStrutture { get; set; } = AlleLin.StringResources.MessaggiApp.ManutenzioneTutteLeStrutture;
        public static string MessaggioUtenzaScaduta { get; set; } = AlleLin.StringResources.MessaggiApp .MessaggioUtenzaScaduta;
        public static string ModificaContattoAvvenutaConSuccesso { get; set; } = AlleLin.StringResources.MessaggiApp .ModificaContattoAvvenutaConSuccesso;
        /// <summary>
        /// This starts null, like avvisoHome and messaggioPrePrenotazione.
        /// </summary>
        public static string pre_annullamento { get; set; }
        public static string PazienteMinore { get; set; } = AlleLin.StringResources.MessaggiApp .PazienteMinore;
        public static string PerditaUrgenzaDomanda { get; set; } = AlleLin.StringResources.MessaggiApp .PerditaUrgenzaDomanda;
        public static string PrelievoLogo { get; set; } = AlleLin.StringResources.MessaggiApp.PrelievoLogo;
        public static string PrestazioniNonPrenotabiliTramiteApp { get; set; } = AlleLin.StringResources.MessaggiApp.PrestazioniNonPrenotabiliTramiteApp;
        public static string SceltaStrutturaPreferita { get; set; }= AlleLin.StringResources.MessaggiApp .SceltaStrutturaPreferita;
        public static string SceltaStrutturaPreferitaDomanda { get; set; } = AlleLin.StringResources.MessaggiApp.SceltaStrutturaPreferitaDomanda;
        public static string SceltaStrutturaPrimaDiLogin { get; set; }= AlleLin.StringResources.MessaggiApp .SceltaStrutturaPrimaDiLogin;
        public static string SelezioneRepartoPerPrestazione { get; set; } = AlleLin.StringResources.MessaggiApp .SelezioneRepartoPerPrestazione;
        public static string ServerIndisponibile { get; set; } = AlleLin.StringResources.MessaggiApp .ServerIndisponibile;
        public static string ServizioTSNonFunzionante { get; set; } = AlleLin.StringResources.MessaggiApp .ServizioTSNonFunzionante;
        public static string SpiegazioneUsername { get; set; } = AlleLin.StringResources.MessaggiApp .SpiegazioneUsername;
        public static string StrutturaNonErogaSeguentiPrestazioni { get; set; } = AlleLin.StringResources.MessaggiApp .StrutturaNonErogaSeguentiPrestazioni;
        public static string NessunaStrutturaPreferita { get; set; } = AlleLin.StringResources.MessaggiApp .NessunaStrutturaPreferita;
        /// <summary>
        /// From here on the source is MessaggiAppError, the second resource class.
        /// </summary>
        public static string ErroreAggiornamentoToken { get; set; } = AlleLin.StringResources.MessaggiAppError.ErroreAggiornamentoToken;
        public static string ErrorePrelievoRotteStruttura { get; set; }= AlleLin.StringResources.MessaggiAppError .ErrorePrelievoRotteStruttura;
        public static string ErroreLetturaUrl { get; set; }= AlleLin.StringResources.MessaggiAppError.ErroreLetturaUrl;
        public static string StepNonValido { get; set; } = AlleLin.StringResources.MessaggiAppError.StepNonValido;
        public static string ErroreLetturaStrutturaPreferita { get; set; } = AlleLin.StringResources.MessaggiAppError .ErroreLetturaStrutturaPreferita;
        /// <summary>
        /// This reads EmailNonSupportata, which lacks the Errore prefix that the property name
        /// carries.
        /// </summary>
        public static string ErroreEmailNonSupportata { get; set; }= AlleLin.StringResources.MessaggiAppError.EmailNonSupportata;
        /// <summary>
        /// The fourth property that starts null.
        /// </summary>
        public static string piu_reparti { get; set; }

    }
}
