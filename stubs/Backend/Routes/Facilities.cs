// Stand-in for the CUP backend: facilities — the user's preferred facility (cambiaStrutturaPreferita), the services a
// facility can book (listaprestazionierogabili) and, for ASL/PridaNex facilities, its providers and their services
// (listaStruttureAsl, listaPrestazioniAsl). The facility is the struttura header.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static Backend.Routes.Login;

namespace Backend.Routes
{
    public static class Facilities
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // data = true once changed; an empty header clears it (the app's rollback when it had none before).
            api.MapGet(Api.Key("cambiaStrutturaPreferita"), (HttpRequest req) => Utente(req, s, (a, _) =>
            {
                string cod = Api.Struttura(req);
                var st = s.Struttura(cod);
                if (cod != "" && st == null) return Api.Refuse("Struttura sconosciuta: '" + cod + "'", false);
                if (st != null && !st.servizioAttivo) return Api.Refuse(st.descrizione + " è in manutenzione: scegli un'altra struttura", false);
                a.utente["strutturaPreferita"] = cod;
                return Api.Ok(true);
            }));

            api.MapGet(Api.Key("listaprestazionierogabili"), (HttpRequest req) => Con(req, s, st =>
                Api.Ok(st.prestazioni.Concat(st.erogatori.SelectMany(e => e.prestazioni)).Distinct().OrderBy(x => x))));

            api.MapGet(Api.Key("listaStruttureAsl"), (HttpRequest req) => Con(req, s, st =>
                Api.Ok(st.erogatori.Select(e => new { e.codiceStruttura, e.descrizioneStruttura }))));

            // Body: the chosen provider {codiceStruttura, descrizioneStruttura}.
            api.MapPost(Api.Key("listaPrestazioniAsl"), async (HttpRequest req) =>
            {
                string cod = Str(await Body(req), "codiceStruttura");
                return Con(req, s, st => st.erogatori.Find(e => e.codiceStruttura == cod) is { } e
                    ? Api.Ok(e.prestazioni.OrderBy(x => x)) : Api.Refuse("Struttura erogatrice sconosciuta: '" + cod + "'"));
            });
        }

        static IResult Con(HttpRequest req, State s, System.Func<Struttura, IResult> f) =>
            s.Struttura(Api.Struttura(req)) is { } st ? f(st) : Api.Refuse("Struttura sconosciuta: '" + Api.Struttura(req) + "'");
    }
}
