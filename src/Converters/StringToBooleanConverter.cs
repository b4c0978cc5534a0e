/*
 * Turns a bool value and a BorderlessEntry passed as the converter parameter into a flag. The flag
 * is true only when the bool is false and the entry holds non-empty text that fails the email
 * check.
 */
using AlleLin.Controls;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.Converters
{
    [Preserve(AllMembers = true)]
    public class StringToBooleanConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter as BorderlessEntry is BorderlessEntry emailEntry)
            {
                var boolean = (bool)value;
                var notValid = !boolean && !CheckValidEmail(emailEntry.Text);
                // This is the same as notValid, which already requires the bool to be false; for
                // example, false with the text "abc" gives true, and true always gives false.
                var returnValue = !boolean && notValid;

                return returnValue;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true;
        }

        static bool CheckValidEmail(string email)
        {
            // Empty or null text counts as valid, so it never sets the flag.
            if (string.IsNullOrEmpty(email))
            {
                return true;
            }
            Regex regex = new Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
            return (regex.IsMatch(email) && !email.EndsWith("."));
        }
    }
}
