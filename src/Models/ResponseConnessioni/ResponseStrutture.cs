/*
 * Plain data holder with codice and descrizione strings, a servizioAttivo flag and an integer
 * flussoPrenotazione.
 */
using System;

namespace AlleLin.Models.ResponseConnessioni
{
    public class ResponseStrutture
    {
        public string codice { get; set; }
        public string descrizione { get; set; }
        public Boolean servizioAttivo { get; set; }
        public int flussoPrenotazione { get; set; }
    }
}
