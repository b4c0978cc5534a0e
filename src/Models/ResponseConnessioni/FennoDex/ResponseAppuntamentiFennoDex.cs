/*
 * FennoDex booking response: a booking header with cancel and move permissions, a list of
 * appointments each with cost, queue position and a FennoDex clinic, and a copy method that clones
 * the header into an empty booking. The copy holds its own new list, so appointments added to it
 * leave the source list untouched. Per-appointment move state and the first-appointment date are
 * kept out of JSON.
 */
using AlleLin.Models.ResponseConnessioni.Asl;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlleLin.Models.ResponseConnessioni.FennoDex
{
    /// <summary>
    /// FennoDex booking for one prescription, with rules for cancelling and rescheduling.
    /// </summary>
    public class ResponseAppuntamentiCyriDex
    {
        public string nre { get; set; }
        public string dataDiPrenotazione { get; set; }
        public string dataEmissioneRicetta { get; set; }
        public string classePriorita { get; set; }
        public string idTransazione { get; set; }
       
        public string dataAccettazione { get; set; }
        public string tipoPrenotazione { get; set; }
        public bool stampaRicevuta { get; set; }
        public string messaggioAnnullamento { get; set; }
        public string messaggioSpostamento { get; set; }
        public bool abilitaAnnullamento { get; set; }
        public bool abilitaSpostamento { get; set; }

        public string convenzione { get; set; }

        public string importo { get; set; }
        public string data { get; set; }
        public string codice_impegnativa { get; set; }
        public string id_ambulatorio { get; set; }
        public string data_prenotazione { get; set; }

        /// <summary>
        /// Skipped by System.Text.Json; it is DateTime.MinValue until application code sets it.
        /// </summary>
        [JsonIgnore]
        public DateTime dataPrimoAppuntamento { get; set; }

        public List<ListAppuntamentiCyriDex> appuntamenti { get; set; }

        /// <summary>
        /// Copies the header fields of app into this object and gives it a new empty appuntamenti
        /// list. importo, data, codice_impegnativa and dataPrimoAppuntamento are not copied and
        /// keep their current values. app must not be null, or the first read throws
        /// NullReferenceException.
        /// </summary>
        public void CopiaResponseSenzaListAppuntamenti(ResponseAppuntamentiCyriDex app)
        {
            nre = app.nre;
            classePriorita = app.classePriorita;
            dataEmissioneRicetta = app.dataEmissioneRicetta;
            tipoPrenotazione = app.tipoPrenotazione;
            dataDiPrenotazione = app.dataDiPrenotazione;
            dataAccettazione = app.dataAccettazione;
            idTransazione = app.idTransazione;
            abilitaAnnullamento = app.abilitaAnnullamento;
            abilitaSpostamento = app.abilitaSpostamento;
            convenzione  = app.convenzione;
            stampaRicevuta = app.stampaRicevuta;
            messaggioAnnullamento = app.messaggioAnnullamento;
            messaggioSpostamento = app.messaggioSpostamento;
            id_ambulatorio = app.id_ambulatorio;
            data_prenotazione = app.data_prenotazione;

            // A fresh list, not app's, so adding appointments here leaves app.appuntamenti
            // unchanged.
            appuntamenti = new List<ListAppuntamentiCyriDex>();
        }
    }

    /// <summary>
    /// One FennoDex appointment, with its cost and queue position.
    /// </summary>
    public class ListAppuntamentiCyriDex
    {
        public string codAppuntamento { get; set; }
        public string idPrestazione { get; set; }
        public string idPrestazioneAnagrafica { get; set; }
        public string desPrestazione { get; set; }
        public string codPrestazione { get; set; }
        public string nota { get; set; }
        public bool booleanNota { get; set; }

        /// <summary>
        /// Per-appointment move state skipped by System.Text.Json; moving starts enabled with an
        /// empty message until code changes it.
        /// </summary>
        [JsonIgnore]
        public string messaggioSpostamento { get; set; } = "";
        [JsonIgnore]
        public bool abilitaSpostamento { get; set; } = true;

        public string dataAppuntamento { get; set; }
        /// <summary>
        /// Empty rather than null when the JSON omits the time.
        /// </summary>
        public string oraAppuntamento { get; set; } = string.Empty;
        public string posizioneInCoda { get; set; }

        public string costo { get; set; }

        /// <summary>
        /// Resolves to the FennoDex Ambulatorio below, which wins over the ASL one imported by the
        /// using directive because types in the enclosing namespace are found first.
        /// </summary>
        public Ambulatorio ambulatorio { get; set; }
    }

    /// <summary>
    /// FennoDex clinic; like the ASL one, but with the doctor's name added.
    /// </summary>
    public class Ambulatorio
    {
        public string unitaOperativa { get; set; }
        public string codAmbulatorio { get; set; }
        public string descrizione { get; set; }
        public string nomeStruttura { get; set; }
        public string ubicazioneStruttura { get; set; }
        public string nomeMedico { get; set; }
    }
}
