/*
 * WebHospital booking response: a booking header with patient, amount and cancel and move data,
 * two lists of ListAppuntamenti (appuntamenti and prenotazioni), and a method that clones the
 * header into a booking with an empty appointment list. Each ListAppuntamenti is a full
 * WebHospital service row, so it also carries department, codes and display flags, plus its own
 * time, agenda and slot codes.
 */
using AlleLin.Models.Prenotazione.WebHospital;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlleLin.Models.ResponseConnessioni.WebHospital
{
    public class ResponseAppuntamenti
    {
        public string medico { get; set; } = "";

        public string messaggioAnnullamento { get; set; }
        public string messaggioSpostamento { get; set; }


        public string nre { get; set; }
        public string importo { get; set; }
        public string classePriorita { get; set; }
        public string dataEmissioneRicetta { get; set; }
        public string tipoPrenotazione { get; set; }
        public string dataDiPrenotazione { get; set; }

        public string dataAccettazione { get; set; }
        public string idTransazione { get; set; }
        public string codiceAssistito { get; set; }
        public string nomeAssistito { get; set; }
        public string cognomeAssistito { get; set; }
        public bool abilitaAnnullamento { get; set; }
        public bool abilitaSpostamento { get; set; }
        public bool cedolino { get; set; }
        public List<ListAppuntamenti> appuntamenti { get; set; }
        public bool enable { get; set; }
        public string stato { get; set; }
        public string progCedolino { get; set; }
        public string annoPrenotazione { get; set; }
        public string data { get; set; }
        public List<ListAppuntamenti> prenotazioni { get; set; }
        public string codice_impegnativa { get; set; }
        public string PrefissoAgendaRiferimento { get; set; }
        public string CodiceUnivoco { get; set; }

        /// <summary>
        /// Skipped by System.Text.Json; DateTime.MinValue until application code sets it.
        /// </summary>
        [JsonIgnore]
        public DateTime dataPrimoAppuntamento { get; set; }


        /// <summary>
        /// Copies the header, patient data, importo and cedolino from app and starts a new empty
        /// appuntamenti list; the messages, medico, stato, prenotazioni and the other remaining
        /// fields keep this object's values. app must not be null.
        /// </summary>
        public void CopiaResponseSenzaListAppuntamenti(ResponseAppuntamenti app)
        {
            nre = app.nre;
            classePriorita = app.classePriorita;
            dataEmissioneRicetta = app.dataEmissioneRicetta;
            tipoPrenotazione = app.tipoPrenotazione;
            dataDiPrenotazione = app.dataDiPrenotazione;
            dataAccettazione = app.dataAccettazione;
            idTransazione = app.idTransazione;
            codiceAssistito = app.codiceAssistito;
            nomeAssistito = app.nomeAssistito;
            cognomeAssistito = app.cognomeAssistito;
            importo = app.importo;
            abilitaAnnullamento = app.abilitaAnnullamento;
            abilitaSpostamento = app.abilitaSpostamento;
            cedolino = app.cedolino;

            // A new list, so rows added here do not appear in app.appuntamenti.
            appuntamenti = new List<ListAppuntamenti>();
        }
    }



    public class ListAppuntamenti : PrestazioniWebHospital
    {
        public string dataAppuntamento { get; set; }
        public string posizioneInCoda { get; set; }


        /// <summary>
        /// Per-row move state skipped by System.Text.Json, enabled with an empty message by
        /// default.
        /// </summary>
        [JsonIgnore]
        public string messaggioSpostamento { get; set; } = "";
        [JsonIgnore]
        public bool abilitaSpostamento { get; set; } = true;

        public string codiceAppuntamento { get; set; }
        public string oraAppuntamento { get; set; }
        public string codiceDisponibilita { get; set; }
        public string codiceAgenda { get; set; }
        public string codiceFascia { get; set; }
        public string tipoPrenotazione { get; set; }

        /// <summary>
        /// Row-level doctor name, not read from JSON and starting empty, separate from the
        /// response's serialized medico.
        /// </summary>
        [JsonIgnore]
        public string medico { get; set; } = "";
    }
}
