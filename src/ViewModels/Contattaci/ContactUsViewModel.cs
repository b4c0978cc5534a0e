/*
 * Backs a contact-us form that sends a support request through the device's mail composer. The
 * constructor sets a single recipient and a default subject, and the user supplies Messaggio.
 * SendCommand runs Send, which appends a line describing the device and app version to the body
 * and then hands the message to Xamarin.Essentials.
 */
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Services;
using Syncfusion.SfMaps.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.Contattaci
{
    /// <summary>
    /// Preserve keeps every member through linker trimming, because bindings reach these members
    /// only by reflection.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ContactUsViewModel : BaseViewModel
    {
        private ObservableCollection<MapMarker> customMarkers;
        private Point geoCoordinate;
        private string _soggetto;
        private string _messaggio;
        /// <summary>
        /// Passed as EmailMessage.To; it holds exactly one entry, added by the constructor.
        /// </summary>
        List<string> _email = new List<string>();

        public ContactUsViewModel()
        {
            SendCommand = new Command(Send);
            _email.Add("assistenza@helpdesk.example");
            Soggetto = "Richiesta di assistenza da app";
        }

        public ICommand SendCommand { get; set; }

        /// <summary>
        /// Reads and writes entry 0 of _email, which is the same list Send uses as recipients, so
        /// changing this value changes where the message goes.
        /// </summary>
        public string EmailAssistenza
        {
            get { return _email[0]; }
            set
            {
                _email[0] = value;
                NotifyPropertyChanged("EmailAssistenza");
            }
        }
        public string Soggetto
        {
            get { return _soggetto; }
            set
            {
                _soggetto = value;
                NotifyPropertyChanged("Soggetto");
            }
        }

        public string Messaggio
        {
            get { return _messaggio; }
            set
            {
                _messaggio = value;
                NotifyPropertyChanged("Messaggio");
            }
        }

        private async void Send(object obj)
        {
            try
            {
                // Platform, model, manufacturer and app version string, joined by single spaces.
                string sistema = Xamarin.Essentials.DeviceInfo.Platform.ToString()+" " +Xamarin.Essentials.DeviceInfo.Model + " " + Xamarin.Essentials.DeviceInfo.Manufacturer + " " + AppInfo.VersionString;

                // A null Messaggio is concatenated as an empty string, so the body is then just
                // two newlines followed by the device line.
                var message = new EmailMessage
                {
                    Subject= Soggetto,
                    Body = Messaggio + "\n\n" + sistema,
                    To = _email,

                };
                await Email.ComposeAsync(message).ConfigureAwait(true);
            }
            catch (FeatureNotSupportedException feer)
            {
                // Email is not supported on this device
                await DisplayAlertStatic.DisplayAllertCatch(feer.Message, "Send - Contattaci", true).ConfigureAwait(true);
                // On devices without mail support, the user first sees the exception alert and
                // then the vocabulary message.
                await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.ErroreEmailNonSupportata, true).ConfigureAwait(true);
            }
            catch (Exception excp)
            {
                // Some other exception occurred
                await DisplayAlertStatic.DisplayAllertCatch(excp.Message, "Send - Contattaci", false).ConfigureAwait(true);
            }
        }
    }
}
