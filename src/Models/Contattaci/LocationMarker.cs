/*
 * A Syncfusion map marker that carries six extra strings for its pin, header, address, email,
 * phone and close image, without change notification.
 */
using Syncfusion.SfMaps.XForms;
using Xamarin.Forms.Internals;

namespace AlleLin.Models.Contattaci
{
    [Preserve(AllMembers = true)]
    public class LocationMarker : MapMarker
    {
        public string PinImage { get; set; }

        public string Header { get; set; }

        public string Address { get; set; }

        public string EmailId { get; set; }

        public string PhoneNumber { get; set; }

        public string CloseImage { get; set; }
    }
}
