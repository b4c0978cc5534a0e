/*
 * Start-up tests: a first launch shows the backend's tutorial slides and then the login page, with
 * the backend's facility list loaded into StruttureResources. A launch whose client credentials
 * the backend refuses still reaches login, but no token is issued and no facilities are loaded.
 */
using AlleLin.Models.StruttureResources;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class AvvioTest : AppTest
    {
        [Fact]
        public void FirstStartShowsTheSlidesThenLoginWithTheFacilitiesOfTheBackend()
        {
            Avvia(primoAvvio: true);
            Attendi(Stato.Data.tutorial["benvenuto"][0].titolo);
            Phone.Do("tap Salta");
            Attendi("Accedi");

            Assert.Contains("Entry 'Username'", Phone.Screen);
            Assert.Contains("Entry 'Password'", Phone.Screen);
            Assert.Equal(Stato.Data.strutture.Count, StruttureResources.ListaStrutture.Count);
            Assert.Contains(StruttureResources.ListaStrutture, s => s.nomeStruttura == Stato.Data.strutture[0].descrizione);
        }

        [Fact]
        public void RefusedClientCredentialsLeaveLoginWithoutFacilities()
        {
            // Clearing Stato.Clients makes the backend refuse the app's client credentials.
            Stato.Clients.Clear();
            Avvia();
            Attendi("Accedi");

            Assert.Empty(Stato.Tokens);
            Assert.True(StruttureResources.ListaStrutture == null || StruttureResources.ListaStrutture.Count == 0);
            Assert.Contains("Entry 'Username'", Phone.Screen);
        }
    }
}
