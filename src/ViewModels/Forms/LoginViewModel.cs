/*
 * Base view model shared by the login and password-recovery pages. It implements
 * INotifyPropertyChanged so that XAML bindings follow its state. It holds the entered e-mail,
 * visibility flags for validation and error indicators, busy flags for the main and ASL flows, the
 * popup switches and texts, and two check boxes that choose between username and password
 * recovery. Most setters notify through OnPropertyChanged. The popup flags use
 * RaisePropertyChanged, which raises the same event with an explicit name.
 */
using AlleLin.Services;
using System;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using static Xamarin.Forms.DependencyService;

namespace AlleLin.ViewModels.Forms
{
    [Preserve(AllMembers = true)]
    public class LoginViewModel: INotifyPropertyChanged
    {


        private string email;
        private bool isInvalidEmail;
        private bool isVisiblelblSmartLogin;


        #region proprietà public
        public bool IsVisibleValiditationEmail
        {
            get
            {
                return isVisibleValiditationEmail;
            }
            set
            {
                isVisibleValiditationEmail = value;
                OnPropertyChanged("IsVisibleValiditationEmail");
            }
        }
        /// <summary>
        /// Starts true, so username recovery is the default selection on the recovery form.
        /// </summary>
        private bool checkBoxUsername = true;
        /// <summary>
        /// LoginPageViewModel sets this to true when SecureStorage holds "Abilitato" under
        /// "SmartLogin".
        /// </summary>
        public bool IsVisibleLlbSmartLogin
        {
            get
            {
                return isVisiblelblSmartLogin;
            }
            set
            {
                isVisiblelblSmartLogin = value;
                OnPropertyChanged("IsVisibleLlbSmartLogin");
            }
        }

        public bool IsVisibleErrorEmail
        {
            get
            {
                return isVisibleErrorEmail;
            }
            set
            {
                isVisibleErrorEmail = value;
                OnPropertyChanged("IsVisibleErrorEmail");
            }
        }

        public bool IsVisibleValiditationUsername
        {
            get
            {
                return isVisibleValiditationUsername;
            }
            set
            {
                isVisibleValiditationUsername = value;
                OnPropertyChanged("IsVisibleValiditationUsername");
            }
        }

        public bool IsVisibleValiditationPassword
        {
            get
            {
                return isVisibleValiditationPassword;
            }
            set
            {
                isVisibleValiditationPassword = value;
                OnPropertyChanged("IsVisibleValiditationPassword");
            }
        }

        public bool BtnInvioIsEnabled
        {
            get
            {
                return btnInvioIsEnabled;
            }
            set
            {
                btnInvioIsEnabled = value;
                OnPropertyChanged("BtnInvioIsEnabled");
            }
        }

        public bool IsVisibleErrorUsername
        {
            get
            {
                return isVisibleErrorUsername;
            }
            set
            {
                isVisibleErrorUsername = value;
                OnPropertyChanged("IsVisibleErrorUsername");
            }
        }
        public bool IsVisibleErrorPassword
        {
            get
            {
                return isVisibleErrorPassword;
            }
            set
            {
                isVisibleErrorPassword = value;
                OnPropertyChanged("IsVisibleErrorPassword");
            }
        }


        #endregion
        #region proprietà SearForm
        private bool displayPopup;

        /// <summary>
        /// Notifies through RaisePropertyChanged; the effect on bindings is the same as
        /// OnPropertyChanged.
        /// </summary>
        public bool DisplayPopup
        {
            get
            {
                return displayPopup;
            }
            set
            {
                displayPopup = value;
                RaisePropertyChanged("DisplayPopup");
            }
        }
        /// <summary>
        /// variabile utilizzata per visualizzare e nascondere il pop up riguardo gli ASL
        /// </summary>
        private bool displayPopupAsl;

        /// <summary>
        /// LoginClicked sets this to true when the login response has loginStrutturaBool set, which
        /// shows the ASL credential popup.
        /// </summary>
        public bool DisplayPopupAsl
        {
            get
            {
                return displayPopupAsl;
            }
            set
            {
                displayPopupAsl = value;
                RaisePropertyChanged("DisplayPopupAsl");
            }
        }

        /// <summary>
        /// Default header and label texts for the ASL popup. They can be replaced through their
        /// properties, which notify on every set.
        /// </summary>
        private string textHeaderAsl = "ACCESSO PER SERVIZI ASL";


        public string TextHeaderAsl
        {
            get
            {
                return textHeaderAsl;
            }
            set
            {
                textHeaderAsl = value;
                OnPropertyChanged("TextHeaderAsl");
            }
        }





        private string textLabelAsl = "Inserisci le tue credenziali di accesso per i servizi ASL";

        public string TextLabelAsl
        {
            get
            {
                return textLabelAsl;
            }
            set
            {
                textLabelAsl = value;
                OnPropertyChanged("TextLabelAsl");
            }
        }

        private bool isVisibleErrorUsernameASL;

        public bool IsVisibleErrorUsernameASL
        {
            get
            {
                return isVisibleErrorUsernameASL;
            }
            set
            {
                isVisibleErrorUsernameASL = value;
                OnPropertyChanged("IsVisibleErrorUsernameASL");
            }
        }

        private bool isVisibleErrorPasswordASL;

        public bool IsVisibleErrorPasswordASL
        {
            get
            {
                return isVisibleErrorPasswordASL;
            }
            set
            {
                isVisibleErrorPasswordASL = value;
                OnPropertyChanged("IsVisibleErrorPasswordASL");
            }
        }


        #endregion

        #region Proprietà Generiche
        private bool checkBoxPassword;
        private bool notifyVisible;
        private string notifySendMail;
        /// <summary>
        /// Checks for subscribers before raising, so calling it with no bindings attached is
        /// harmless.
        /// </summary>
        public void RaisePropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private bool isVisibleValiditationUsername;
        private bool isVisibleValiditationPassword;
        private bool isVisibleValiditationEmail;
        private bool isVisibleErrorUsername;
        private bool isVisibleErrorPassword;
        private bool isVisibleErrorEmail;
        private bool isBusy;
        private bool isBusyASL;
        private bool btnInvioIsEnabled;
        /// <summary>
        /// Notifies on every assignment, so each true/false toggle from the async login flows
        /// reaches the activity indicator.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        public bool IsBusyASL
        {
            get
            {
                return isBusyASL;
            }
            set
            {
                isBusyASL = value;
                OnPropertyChanged("IsBusyASL");
            }
        }


        /// <summary>
        /// Skips notification when unchanged. ForgotPasswordViewModel requires a non-blank value
        /// before sending.
        /// </summary>
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                if (email == value)
                    return;

                email = value;
                OnPropertyChanged("Email");
            }
        }

        public bool IsInvalidEmail
        {
            get
            {
                return isInvalidEmail;
            }
            set
            {
                if (isInvalidEmail == value)
                    return;

                isInvalidEmail = value;
                OnPropertyChanged("IsInvalidEmail");
            }
        }
        /// <summary>
        /// Checking this box unchecks the password box through its setter. That nested call stops
        /// at once, because assigning false triggers no further change. Both events are raised:
        /// password first, then username. Unchecking leaves the other box untouched, so both can be
        /// false, and SendClicked then shows the e-mail errors.
        /// </summary>
        public bool IsCheckBoxUsernameChecked
        {
            get
            {
                return checkBoxUsername;
            }
            set
            {
                checkBoxUsername = value;
                if (checkBoxUsername)
                    IsCheckBoxPasswordChecked = false;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCheckBoxUsernameChecked"));
            }
        }
        /// <summary>
        /// Mirror of IsCheckBoxUsernameChecked: a true value clears the username box, and a false
        /// value leaves it as is.
        /// </summary>
        public bool IsCheckBoxPasswordChecked
        {
            get
            {
                return checkBoxPassword;
            }
            set
            {
                checkBoxPassword = value;
                if (checkBoxPassword)
                    IsCheckBoxUsernameChecked = false;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCheckBoxPasswordChecked"));
            }
        }

        public bool NotifyVisible
        {
            get
            {
                return notifyVisible;
            }
            set
            {
                notifyVisible = value;
                OnPropertyChanged("NotifyVisible");
            }
        }

        public string NotifySendMail
        {
            get
            {
                return notifySendMail;
            }
            set
            {
                if (notifySendMail == value)
                    return;

                notifySendMail = value;
                OnPropertyChanged("NotifySendMail");
            }
        }
        #endregion

        /// <summary>
        /// Update value of OnPropertyChanged;
        /// </summary>
        /// <param name="propertyName">String: PropertyName</param>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // CallerMemberName would supply the property name when this is called without
            // arguments. Every caller shown here passes the name explicitly.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }



}
