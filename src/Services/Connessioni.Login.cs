/*
 * Signs a user in against a remote service and, on success, sets up the app session in shared
 * static state. Login checks connectivity, reads a value from secure storage that the POST needs,
 * and sends the trimmed credentials. It then requires at least one structure with active service
 * and stores the credentials and token. Next it either sends the user to pick a preferred
 * structure, or reloads structures, applies per-service flags and server messages, fetches routes,
 * refreshes the notification token and optionally runs a secondary structure login. Each outcome
 * comes back as a Response whose stato and errore describe any failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Views;
using AlleLin.Models.ResponseConnessioni;
using Xamarin.Essentials;
using AlleLin.Models.StruttureResources;
using Xamarin.Forms;
using AlleLin.Views.ListaStrutture;
using System.Text.Json;
using Json = System.Text.Json.JsonSerializer;
using StaticClass = AlleLin.Models.StaticClass;
using BooleanDiControllo = AlleLin.Models.BooleanDiControllo;

#pragma warning disable 0162
namespace AlleLin.Services
{
	public static partial class Connessioni
	{
		public static async Task<Response<ResponseLogin>> Login(string user, string pssw)
		{
			// Starting at stato "500" means branches that only set errore, and the exception path,
			// still report failure without setting stato themselves.
			Response<ResponseLogin> l = new Response<ResponseLogin>
			{
				stato = "500"
			};
			try
			{
				if (await ControlloConnessione())
				{
					// The value under "Login" becomes the second argument of ConnessionePost; if
					// it is empty or whitespace, the attempt ends with ErroreLetturaUrl and stato
					// 500.
					string respPassword = await SecureStorage.GetAsync("Login");
					if (!string.IsNullOrWhiteSpace(respPassword))
					{
						// Only the copies sent to the server are trimmed; user and pssw are
						// written to secure storage below exactly as given.
						dynamic auth = new System.Dynamic.ExpandoObject();
						auth.username = user.Trim();
						auth.password = pssw.Trim();
						Rest<dynamic, ResponseLogin> login = new Rest<dynamic, ResponseLogin>();
						dynamic result = await login.ConnessionePost(auth, respPassword).ConfigureAwait(true);

						// result is dynamic, so errore, data and auth are resolved at runtime; a
						// server error or auth false returns the server's response unchanged.
						if (string.IsNullOrWhiteSpace(result.errore) && result.data.auth)
						{

							bool isAlmenoUnaStatoAttivo = false;
							// The scan stops at the first structure with servizioAttivo set; an
							// empty list counts as all in maintenance.
							for(int i = 0; !isAlmenoUnaStatoAttivo && i < StruttureResources.ListaStrutture.Count; i++)
							{
								if (StruttureResources.ListaStrutture[i].servizioAttivo)
								{
									isAlmenoUnaStatoAttivo = true;
								}
							}
							if(!isAlmenoUnaStatoAttivo)
							{
								result.errore = Vocabolario.ManutenzioneTutteLeStrutture;
								result.stato = "500";
								// The server's response is returned with its errore and stato
								// overwritten, so callers see the maintenance message.
								l = result;
							}
							else
							{
								// The key is removed only when its stored value is empty or
								// whitespace.
								string sic = await SecureStorage.GetAsync("mailPasswordSmarrita");
								if (string.IsNullOrWhiteSpace(sic))
								{
									SecureStorage.Remove("mailPasswordSmarrita");
								}
								// These writes happen before the preferred-structure check, so
								// username, token and password stay stored even when the login
								// then fails for lack of a preferred structure.
								await SecureStorage.SetAsync("username", user).ConfigureAwait(true);
								await SecureStorage.SetAsync("tokenLogin", result.data.token).ConfigureAwait(true);
								await SecureStorage.SetAsync("password", pssw).ConfigureAwait(true);
								// A missing preferred structure is stored as an empty string.
								await SecureStorage.SetAsync("strutturaPreferita", result.data.struttura_preferita ?? "").ConfigureAwait(true);
								if (string.IsNullOrWhiteSpace(result.data.struttura_preferita))
								{
									result.errore = Vocabolario.NessunaStrutturaPreferita;
									result.stato = "500";
									try
									{
										await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.SceltaStrutturaPrimaDiLogin, true).ConfigureAwait(true);
										// Navigation is queued on the main thread after the alert
										// is awaited, so Login returns its error before the page
										// push finishes.
										Device.BeginInvokeOnMainThread(async () =>
										{
											await Application.Current.MainPage.Navigation.PushAsync(new ListaStrutturePage()).ConfigureAwait(true);
										});
									}
									catch(Exception err)
									{
										await DisplayAlertStatic.DisplayAllertCatch(err.Message, "SceltaStrutturaPrimaDiLogin", true).ConfigureAwait(true);
									}
									l = result;
								}
								else
								{
									// Returns a generic unavailable message, still stato 500, if
									// the reloaded list is empty.
									StruttureResources.ListaStrutture = await StruttureResources.RiempiListaStrutture().ConfigureAwait(true);
									if (StruttureResources.ListaStrutture.Count > 0)
									{
										StruttureResources.SettaStrutturaPreferita(result.data.struttura_preferita);
										// The flag is overwritten only when the server sends it;
										// otherwise the value already held in BooleanDiControllo
										// decides the check below.
										if (result.data.servizioIsEnable != null)
										{
											BooleanDiControllo.IsEnableServizi.servizioIsEnable = result.data.servizioIsEnable;
										}
										if (!BooleanDiControllo.IsEnableServizi.servizioIsEnable)
										{
											result.errore = Vocabolario.ManutenzioneStrutturaScelta;
											result.stato = "500";
											try
											{
												// The structure list opens only if the user confirms
												// the question and RiceviUtenze reports success.
												if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.ManutenzioneStrutturaScelta, true).ConfigureAwait(true))
												{
													Device.BeginInvokeOnMainThread(async () =>
													{
														if(await StaticClass.DatiContatti.RiceviUtenze().ConfigureAwait(true))
														{
															await Application.Current.MainPage.Navigation.PushAsync(new ListaStrutturePage()).ConfigureAwait(true);
														}
														else
														{
															await DisplayAlertStatic.DisplayAllertMessage("Servizio momentaneamente non disponibile, riprova", true).ConfigureAwait(true);
														}
													});
												}
											}
											catch (Exception err)
											{
												await DisplayAlertStatic.DisplayAllertCatch(err.Message, "SettaStrutturaPreferita", true).ConfigureAwait(true);
											}
											l = result;
										}
										else
										{
											// Each flag is copied only when the server sends a
											// non-null value, so any missing flag keeps its
											// previous value.
											if (result.data.maurizio != null)
											{
												BooleanDiControllo.IsEnableServizi.maurizioBool = result.data.maurizio;
											}
											if (result.data.refertiIsEnable != null)
											{
												BooleanDiControllo.IsEnableServizi.refertiIsEnable = result.data.refertiIsEnable;
											}
											if (result.data.contattiIsEnable != null)
											{
												BooleanDiControllo.IsEnableServizi.contattiIsEnable = result.data.contattiIsEnable;
											}
											if (result.data.servizioIsEnable != null)
											{
												BooleanDiControllo.IsEnableServizi.servizioIsEnable = result.data.servizioIsEnable;
											}
											if (result.data.pagamentiIsEnable != null)
											{
												BooleanDiControllo.IsEnableServizi.pagamentiIsEnable = result.data.pagamentiIsEnable;
											}
											if (result.data.prenotazioneIsEnable != null)
											{
												BooleanDiControllo.IsEnableServizi.prenotazioneIsEnable = result.data.prenotazioneIsEnable;
											}
											if (result.data.appuntamentiIsEnable != null)
											{
												BooleanDiControllo.IsEnableServizi.appuntamentiIsEnable = result.data.appuntamentiIsEnable;
											}
											if (result.data.screening != null)
											{
												BooleanDiControllo.IsEnableServizi.screening = result.data.screening;
											}
											if (result.data.alpi != null)
											{
												BooleanDiControllo.IsEnableServizi.alpi = result.data.alpi;
											}
											if (result.data.cambioOperatoreIsEnable != null)
											{
												BooleanDiControllo.IsEnableServizi.cambioOperatoreIsEnable = result.data.cambioOperatoreIsEnable;
											}
											// Blank messages leave the previous text in place,
											// except avvisoHome, which is cleared so an old home
											// notice does not carry over.
											if (!string.IsNullOrWhiteSpace(result.data.messaggioPrePagamento))
											{
												Vocabolario.messaggioPrePagamento = result.data.messaggioPrePagamento;
											}
											if (!string.IsNullOrWhiteSpace(result.data.messaggioPrePrenotazione))
											{
												Vocabolario.messaggioPrePrenotazione = result.data.messaggioPrePrenotazione;
											}
											if (!string.IsNullOrWhiteSpace(result.data.pre_annullamento))
											{
												Vocabolario.pre_annullamento = result.data.pre_annullamento;
											}
											if (!string.IsNullOrWhiteSpace(result.data.piu_reparti))
											{
												Vocabolario.piu_reparti = result.data.piu_reparti;
											}
											if (!string.IsNullOrWhiteSpace(result.data.avvisoHome))
											{
												Vocabolario.avvisoHome = result.data.avvisoHome;
											}
											else
											{
												Vocabolario.avvisoHome = "";
											}
											// If routes cannot be fetched, the error goes on l
											// rather than result, so the server data is dropped
											// and stato stays at the default 500.
											if (await prelevaRotteStruttura().ConfigureAwait(true))
											{
												// The comparison with true treats a null data as
												// failure, giving stato 511.
												if ((await AggiornaTokenNotifiche(true).ConfigureAwait(true)).data == true)
												{
													if (result.data.loginStruttura)
													{
														// The secondary login reuses the untrimmed password;
														// on its error only errore is set, and stato keeps
														// the server's value.
														Response<bool?> respAsl = await LoginAsl(pssw).ConfigureAwait(true);
														if (string.IsNullOrWhiteSpace(respAsl.errore))
														{
															result.data.loginStrutturaBool = respAsl.data;
														}
														else
														{
															result.errore = respAsl.errore;
														}
													}
													else
													{
														result.data.loginStrutturaBool = false;
													}
												}
												else
												{
													result.errore = Vocabolario.ErroreAggiornamentoToken;
													result.stato = "511";
												}
												// Once routes were fetched, result is returned
												// whatever happened with the token or the secondary
												// login.
												l = result;
											}
											else
											{
												l.errore = Vocabolario.ErrorePrelievoRotteStruttura;
											}
										}


									}
									else
									{
										l.errore = "Attenzione Servizio Non disponibile, riprova più tardi";
									}
								}

							}

						}
						else
						{
							l = result;
						}
					}
					else
					{
						l.errore = Vocabolario.ErroreLetturaUrl;
					}

				}
				else
				{
					// Stato 503 sets a missing connection apart from the 500 failures.
					l.stato = "503";
					l.errore = Vocabolario.MessaggioConnessione;
				}
			}
			catch (Exception exc)
			{
				// After the alert, l is returned as it stood when the exception occurred, normally
				// the stato 500 default with no errore.
				await DisplayAlertStatic.DisplayAllertCatch(exc.Message, "errorLogin", true).ConfigureAwait(true);
			}
			return l;
		}
	}
}
#pragma warning restore 0162
