// Stand-in for the CUP backend / WsO2 gateway: the server (start, request log, route groups).
// `dotnet run --project stubs/Backend` serves on http://<HostWsO2> until stopped; tests call BackendServer.Start.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public static class BackendServer
    {
        // url defaults to http://<HostWsO2 from the app's settings>; dataFile to data.json beside the assembly.
        // State is loaded fresh on each call; it is in app.Services (GetRequiredService<State>()).
        public static WebApplication Start(string url = null, string dataFile = null)
        {
            var state = new State(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url ?? "http://" + Settings.HostWsO2);
            builder.Services.AddSingleton(state);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();

            app.Use(async (ctx, next) =>
            {
                await next();
                Console.WriteLine($"[backend] {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
            });

            Gateway.Map(app, state);
            Routes.Payments.MapPagine(app, state);
            Routes.AccountSettings.MapPublic(app, state);
            foreach (var contesto in new[] { Settings.ContestoWsO2, Settings.ContestoWsO2_local })
            {
                RouteGroupBuilder api = app.MapGroup($"/{contesto}/1.0.0/api/{Settings.ApiVersion}/appecupt");
                api.AddEndpointFilter(Gateway.RequireBearer);
                Routes.Start.Map(api, state);
                Routes.BookingWebHospital.Map(api, state); Routes.BookingAsl.Map(api, state); Routes.BookingPridaNex.Map(api, state); Routes.BookingCyriDex.Map(api, state);
                Routes.BookingAlpi.Map(api, state); Routes.Appointments.Map(api, state); Routes.Payments.Map(api, state);
                Routes.Login.Map(api, state);
                Routes.Facilities.Map(api, state);
                Routes.Registration.Map(api, state);
                Routes.Contacts.Map(api, state);
                Routes.AccountSettings.Map(api, state);
                // Later areas: one line each, e.g. Routes.Login.Map(api, state);
                Api.MapUnknown(api);
            }

            app.Start();
            return app;
        }

        public static void Main(string[] args)
        {
            var app = Start(args.Length > 0 ? args[0] : null);
            Console.WriteLine("[backend] listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }
    }
}
