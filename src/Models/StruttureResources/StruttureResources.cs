/*
 * Describes a facility with a code, a name, a service flag, a booking-flow number and a logo
 * loaded from a server URL, plus static state for the facility list and the preferred facility.
 * RiempiListaStrutture turns the service reply into instances through the private constructor,
 * which builds each logo URL from AppResources settings. That method returns the list without
 * storing it, while SettaStrutturaPreferita searches the static ListaStrutture, so the property
 * must be assigned first or the loop throws on null. The JsonIgnore flags are view state that
 * Json.NET leaves out of serialization.
 */
using AlleLin.StringResources;
using AlleLin.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using AlleLin.Models.ResponseConnessioni;

namespace AlleLin.Models.StruttureResources
{
    public class StruttureResources
    {
        public HttpClient _httpClient;
        public string codStruttura { get; set; }
        public string nomeStruttura { get; set; }
        public bool servizioAttivo { get; set; }
        [JsonIgnore]
        public bool IsVisibleStrutturaSelezionata { get; set; }
        [JsonIgnore]
        public bool IsVisibleLabelManutenzione { get; set; }
        [JsonIgnore]
        public bool IsVisibleStackManutenzione
        {
            // True only when the facility is not selected and the maintenance label is hidden.
            // Selected gives false, unselected with the label visible gives false, and unselected
            // with the label hidden gives true.
            get
            {
                if (IsVisibleStrutturaSelezionata)
                {
                    return !IsVisibleStrutturaSelezionata;
                }
                else
                {
                    return !IsVisibleLabelManutenzione;
                }
            }
        }
        public ImageSource logo { get; set; }
        public int flussoPrenotazione { get; set; }

        private StruttureResources(string codStruttura, string nomeStruttura, bool servizio = false, int flusso = 0)
        {
            this.codStruttura = codStruttura;
            this.nomeStruttura = nomeStruttura;
            flussoPrenotazione = flusso;
            servizioAttivo = servizio;
            try
            {
                // Adds a handler on the process-wide ServicePointManager that accepts a server
                // certificate only when it has no SSL policy errors.
                System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
                string url;
                if (AppResources.WsO2Boolean == "false")
                {
                    url = AppResources.Protocollo + "://" + AppResources.Host + "/" + AppResources.imageUrl + "/" + codStruttura + ".png";
                }
                else
                {
                    if (AppResources.WsO2_key_local == "true")
                    {
                        url = AppResources.ProtocolloWsO2 + "://" + AppResources.HostWsO2 + "/" + AppResources.ContestoWsO2_local + "/1.0.0/" + AppResources.imageUrl + "/" + codStruttura + ".png";
                    }
                    else
                    {
                        url = AppResources.ProtocolloWsO2 + "://" + AppResources.HostWsO2 + "/" + AppResources.ContestoWsO2 + "/1.0.0/" + AppResources.imageUrl + "/" + codStruttura + ".png";
                    }
                }

                // Xamarin.Forms converts the Uri implicitly to an image source. A malformed URL
                // throws here and leaves logo null, and the error is shown only when Sviluppo is
                // "true".
                logo = new Uri(url);
            }
            catch (Exception errorGeneric)
            {
                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch errorCreazioneLogoCodStruttura: " + errorGeneric.Message, "ok");
                    });
                    System.Console.WriteLine("errorCreazioneLogoCodStruttura: " + errorGeneric.Message);
                }
            }
        }

        public static StruttureResources strutturaPreferita { get; set; }
        public static List<StruttureResources> ListaStrutture { get; set;}

        public static void SettaStrutturaPreferita(string codStruttura)
        {
            // The first facility whose code matches wins; with no match the previous preferred
            // facility is kept.
            foreach(var item in ListaStrutture)
            {
                if(codStruttura == item.codStruttura)
                {
                    strutturaPreferita = item;
                    return;
                }
            }
        }

        public static async Task<List<StruttureResources>> RiempiListaStrutture()
        {
            List <StruttureResources> listaStrutture = new List<StruttureResources>();
            var response = await Connessioni.ListaStrutture();
            // On error an alert is posted to the main thread and an empty list is returned, so
            // callers never get null.
            if (string.IsNullOrWhiteSpace(response.errore))
            {
                foreach (var struttura in response.data)
                {
                    listaStrutture.Add(new StruttureResources(struttura.codice, struttura.descrizione, struttura.servizioAttivo, struttura.flussoPrenotazione));
                }
                return listaStrutture;
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Attenzione", "errore nella ricezione delle strutture, riavviare l'applicativo per il corretto funzionamento", "ok");
                });
                return listaStrutture;
            }
        }

    }
}
