/*
 * Loads the list of facilities, marks the stored preferred one and those out of service, and
 * handles choosing a facility. Tapping an active facility that isn't already selected saves the
 * current preferred code under "codStrutturaOld" and calls Connessioni.CambioStruttura. Depending
 * on the reply it reloads users and replaces the main page with a new NavigationPage around
 * HomePageTabbed, opens the ASL login popup, or shows an alert. The popup's command checks the ASL
 * username and password, calls Connessioni.LoginAsl, and on success ends the same way as a direct
 * switch. Remote calls run inside Task.Run, and main page swaps go through the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.StruttureResources;
using AlleLin.Models.StaticClass;
using AlleLin.Services;
using AlleLin.Views.Home;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlleLin.ViewModels.ListaStrutture
{
    public class ListaStruttureViewModel : BaseViewModel
    {
        private bool _isBusy;
        private List<StruttureResources> listaStrutture;
        private Command<object> strutturaSelezionataCommand;
        private string usernameASL;
        private string passwordASL;
        private bool isVisibleErrorUsernameASL;
        private bool isVisibleErrorPasswordASL;
        private bool isBusyASL;
        private bool displayPopupAsl;
        /// <summary>
        /// The header and the label both start from Vocabolario.textHeaderAsl.
        /// </summary>
        private string textHeaderAsl = Vocabolario.textHeaderAsl;
        private string textLabelAsl = Vocabolario.textHeaderAsl;

        public ListaStruttureViewModel()
        {
            StrutturaSelezionataCommand = new Command<object>(StrutturaSelezionataTap);
            LoginASLCommand = new Command(LoginAslClicked);

            // Task.Run is not awaited, so IsBusy goes back to false right after the load starts,
            // while the list is still loading.
            IsBusy = true;
            Task.Run(async () =>
            {
                // SecureStorage.GetAsync returns null when no preferred code is stored, so then no
                // item with a non-null codStruttura is marked as selected.
                var struttura = await SecureStorage.GetAsync("strutturaPreferita");
                var ls = await StruttureResources.RiempiListaStrutture();
                ListaStrutture = ls;
                // The flags are set on items already published through ListaStrutture; the list
                // property is not raised again afterwards. Example: stored code "X1" and an item
                // with codStruttura "X1" marks that item selected, and any item with
                // servizioAttivo false gets the maintenance label.
                for (var i = 0; i < ListaStrutture.Count; i++)
                {
                    if (struttura == ListaStrutture[i].codStruttura)
                    {
                        ListaStrutture[i].IsVisibleStrutturaSelezionata = true;
                    }

                    if (!ListaStrutture[i].servizioAttivo)
                    {
                        ListaStrutture[i].IsVisibleLabelManutenzione = true;
                    }
                }
            });

            IsBusy = false;
        }

        public List<StruttureResources> ListaStrutture
        {
            get => listaStrutture;
            set
            {
                listaStrutture = value;
                NotifyPropertyChanged(nameof(ListaStrutture));
            }
        }

        /// <summary>
        /// The new modifier hides the base IsBusy. Bindings and code that see this type use this
        /// field, while code typed as BaseViewModel reaches the base member.
        /// </summary>
        public new bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        public Command<object> StrutturaSelezionataCommand
        {
            get => strutturaSelezionataCommand;
            set => strutturaSelezionataCommand = value;
        }

        public string UsernameASL
        {
            get => usernameASL;
            set
            {
                usernameASL = value;
                NotifyPropertyChanged(nameof(UsernameASL));
            }
        }

        public string PasswordASL
        {
            get => passwordASL;

            set
            {
                passwordASL = value;
                NotifyPropertyChanged(nameof(PasswordASL));
            }
        }

        public bool IsVisibleErrorUsernameASL
        {
            get => isVisibleErrorUsernameASL;

            set
            {
                isVisibleErrorUsernameASL = value;
                NotifyPropertyChanged(nameof(IsVisibleErrorUsernameASL));
            }
        }

        public bool IsVisibleErrorPasswordASL
        {
            get => isVisibleErrorPasswordASL;

            set
            {
                isVisibleErrorPasswordASL = value;
                NotifyPropertyChanged(nameof(IsVisibleErrorPasswordASL));
            }
        }

        public bool IsBusyASL
        {
            get => isBusyASL;

            set
            {
                isBusyASL = value;
                NotifyPropertyChanged(nameof(IsBusyASL));
            }
        }

        /// <summary>
        /// Set true when the switch reply asks for ASL login. Nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool DisplayPopupAsl
        {
            get { return displayPopupAsl; }
            set
            {
                displayPopupAsl = value;
                RaisePropertyChanged("DisplayPopupAsl");
            }
        }

        public string TextHeaderAsl
        {
            get { return textHeaderAsl; }
            set
            {
                textHeaderAsl = value;
                NotifyPropertyChanged(nameof(TextHeaderAsl));
            }
        }
        
        public string TextLabelAsl
        {
            get { return textLabelAsl; }
            set
            {
                textLabelAsl = value;
                NotifyPropertyChanged(nameof(TextLabelAsl));
            }
        }

        public Command LoginASLCommand { get; set; }

        /// <summary>
        /// obj is expected to be a StruttureResources. Taps on an inactive facility, or on the one
        /// already marked selected, do nothing.
        /// </summary>
        public void StrutturaSelezionataTap(object obj)
        {
            var strutturaSelezionata = obj as StruttureResources;
            if (strutturaSelezionata.servizioAttivo &&
                !strutturaSelezionata.IsVisibleStrutturaSelezionata)
            {
                IsBusy = true;
                Task.Run(async () =>
                {
                    // The current preferred code is saved as codStrutturaOld before the switch
                    // request, with null or empty stored as "".
                    var codStrutturaOld = await SecureStorage.GetAsync("strutturaPreferita");
                    if (string.IsNullOrEmpty(codStrutturaOld))
                    {
                        codStrutturaOld = "";
                    }

                    await SecureStorage.SetAsync("codStrutturaOld", codStrutturaOld);
                    var cambioRisposta = await Connessioni.CambioStruttura(strutturaSelezionata.codStruttura);
                    // A blank errore counts as success. data.login is checked first, then
                    // data.popupAsl; if neither is set, an alert shows errore.
                    if (string.IsNullOrWhiteSpace(cambioRisposta.errore))
                    {
                        if (cambioRisposta.data.login)
                        {
                            // Users are fetched before the page swap. The new MainPage is assigned
                            // on the UI thread, and IsBusy clears only after the new root is set.
                            await DatiContatti.RiceviUtenze();
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                                IsBusy = false;
                            });
                        }
                        else if (cambioRisposta.data.popupAsl)
                        {
                            // This branch clears IsBusy on the worker thread before raising
                            // DisplayPopupAsl.
                            IsBusy = false;
                            DisplayPopupAsl = true;
                        }
                        else
                        {
                            IsBusy = false;
                            await DisplayAlertStatic.DisplayAllertMessage(cambioRisposta.errore);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        await DisplayAlertStatic.DisplayAllertMessage(cambioRisposta.errore);
                    }
                });
            }
        }

        /// <summary>
        /// Both fields are checked before deciding, so both error labels can show at once. Example:
        /// username "" and password "abc" shows only the username error, leaves loginOk false and
        /// resets IsBusyASL to false without sending a request.
        /// </summary>
        private void LoginAslClicked(object obj)
        {
            try
            {
                IsVisibleErrorUsernameASL = false;
                IsVisibleErrorPasswordASL = false;
                IsBusyASL = true;
                // Clears the list's busy flag, which stays on after a tap that opened the popup.
                IsBusy = false;
                bool loginOk = true;
                if (string.IsNullOrWhiteSpace(usernameASL))
                {
                    IsVisibleErrorUsernameASL = true;
                    loginOk = false;
                }

                if (string.IsNullOrWhiteSpace(passwordASL))
                {
                    loginOk = false;
                    IsVisibleErrorPasswordASL = true;
                }

                if (loginOk)
                {
                    // The try/catch covers only the checks and the start of this task; exceptions
                    // thrown inside the task do not reach it.
                    Task.Run(async () =>
                    {
                        var loginRisposta = await Connessioni.LoginAsl(UsernameASL, PasswordASL);
                        if (string.IsNullOrWhiteSpace(loginRisposta.errore))
                        {
                            // Ends the same way as a direct switch in StrutturaSelezionataTap:
                            // users first, then a new NavigationPage around HomePageTabbed, set on
                            // the UI thread.
                            await DatiContatti.RiceviUtenze();
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                                IsBusyASL = false;
                            });
                        }
                        else
                        {
                            IsBusyASL = false;
                            await DisplayAlertStatic.DisplayAllertMessage(loginRisposta.errore);
                        }
                    });
                }
                else
                {
                    IsBusyASL = false;
                }
            }
            catch (Exception e)
            {
                DisplayAlertStatic.DisplayAllertCatch(e.Message, "LoginAslClicked");
                IsBusy = false;
            }
        }
    }
}
