/*
 * Holds a login flag and a popupAsl flag that starts as true unless the payload sets it.
 */
using System;

namespace AlleLin.Models.ResponseConnessioni
{
    public class ResponseCambiaStruttura
    {
        public Boolean login { get; set; }
		public Boolean popupAsl { get; set; } = true;
    }
}
