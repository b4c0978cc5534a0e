/*
 * Holds the patient data typed into a payment form for a doctor and checks it when
 * CommandControlloInfoPaziente runs. Each property raises a change notification, so the page's
 * entries and error labels stay in step with it.
 */
using System;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.ViewModels;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Pagamenti
{
    public class PagamentiMedicoViewModel : BaseViewModel
    {
        /// <summary>
        /// Backs the email error label; ControlloInfoPaziente does not change it.
        /// </summary>
        bool isVisibleErrorEmail;

        public bool IsVisibleErrorEmail
        {
            get
            {
                return isVisibleErrorEmail;
            }
            set
            {
                isVisibleErrorEmail = value;
                NotifyPropertyChanged("IsVisibleErrorEmail");
            }
        }

        bool isVisibleErrorCodiceFiscale;

        public bool IsVisibleErrorCodiceFiscale
        {
            get
            {
                return isVisibleErrorCodiceFiscale;
            }
            set
            {
                isVisibleErrorCodiceFiscale = value;
                NotifyPropertyChanged("IsVisibleErrorCodiceFiscale");
            }
        }

        private string email;

        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                NotifyPropertyChanged("Email");
            }
        }

        private string codiceFiscale;

        public string CodiceFiscale
        {
            get
            {
                return codiceFiscale;
            }
            set
            {
                codiceFiscale = value;
                NotifyPropertyChanged("CodiceFiscale");
            }
        }

        /// <summary>
        /// Bound to the form's check button; the constructor wires it to ControlloInfoPaziente.
        /// </summary>
        public Command CommandControlloInfoPaziente { get; set; }

        public PagamentiMedicoViewModel()
        {
            this.CommandControlloInfoPaziente = new Command(this.ControlloInfoPaziente);

        }

        /// <summary>
        /// Accepts the codice fiscale only when it is non-blank and exactly 16 characters long,
        /// with no other format rule. For example, "ABC" shows the error and any 16 characters hide
        /// it.
        /// </summary>
        private void ControlloInfoPaziente()
        {


            if (!String.IsNullOrWhiteSpace(CodiceFiscale) && CodiceFiscale.Length == 16)
            {
                IsVisibleErrorCodiceFiscale = false;
            }
            else
            {
                IsVisibleErrorCodiceFiscale = true;
            }
        }
    }
}
