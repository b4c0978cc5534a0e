using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.Converters
{
    /// <summary>
    /// One-way: true (a focused field, the current item) gives the theme's primary colour, false
    /// its grey border colour.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string chiave = value is bool attivo && attivo ? "PrimaryColor" : "Gray-300";
            return Application.Current != null && Application.Current.Resources.TryGetValue(chiave, out object colore) ? colore : Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true;
        }
    }
}
