/*
 * A DatePicker that adds a plain PlaceHolderText string, which raises no change notification.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.Controls
{
    [Preserve(AllMembers = true)]
    public class CalenderDatePicker : DatePicker
    {
        public string PlaceHolderText { get; set; }
    }
}
