// Stand-in for the CUP backend: what the app calls at start — the two route dictionaries,
// the facility list (listastrutture) and the tutorial slides (slideTutorial).
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    public static class Start
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            api.MapGet("urlserviziapp/urlstandard", (HttpRequest req) => Api.Ok(Dictionary(req, Keys.Standard)));

            // The trailing "/" the app sends is matched too.
            api.MapGet("urlserviziapp", (HttpRequest req) =>
                s.Struttura(Api.Struttura(req)) == null
                    ? Api.Error(404, "struttura sconosciuta: '" + Api.Struttura(req) + "'")
                    : Api.Ok(Dictionary(req, Keys.Struttura)));

            api.MapGet(Api.Key("listastrutture"), () =>
                Api.Ok(s.Data.strutture.Select(x => new { x.codice, x.descrizione, x.servizioAttivo, x.flussoPrenotazione })));

            // Query from the app's data dictionary: struttura=default|<codice>, tutorial=<name>; slides are the same for every facility.
            // A relative picture path is answered as this gateway's image URL.
            api.MapGet(Api.Key("slideTutorial"), (HttpRequest req, string tutorial) =>
            {
                if (tutorial == null || !s.Data.tutorial.TryGetValue(tutorial, out var slides))
                    return Api.Refuse("tutorial non disponibile", new List<Slide>());
                string images = Api.Gateway(req) + "/" + Settings.ImageUrl + "/";
                return Api.Ok(slides.Select(x => new Slide { path = x.path.Contains("://") ? x.path : images + x.path, titolo = x.titolo, descrizione = x.descrizione }));
            });
        }

        // immagineIdOperatore is the example picture itself (the app shows it as an image).
        static Dictionary<string, string> Dictionary(HttpRequest req, string[] keys) =>
            keys.ToDictionary(k => k, k => k == "immagineIdOperatore" ? $"{req.Scheme}://{req.Host}/immagini/codice-prenotazione.png" : Api.Url(req, k));
    }
}
