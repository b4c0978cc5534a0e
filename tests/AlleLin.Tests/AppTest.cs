// Start of the app as the tests drive it: the backend stand-in in-process, the app on the phone
// stand-in, a freshly installed phone (empty storage) for each test.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using AlleLin.Host;
using Backend;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Platform;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlleLin.Tests
{
    public abstract class AppTest : IDisposable
    {
        private static bool telefono;

        private static readonly Lazy<List<(FieldInfo, object)>> Statici = new Lazy<List<(FieldInfo, object)>>(() =>
            typeof(AlleLin.App).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).SelectMany(t =>
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly);
            }).Select(f => (f, f.GetValue(null))).ToList());

        protected readonly WebApplication Backend;

        protected State Stato => Backend.Services.GetRequiredService<State>();

        protected AppTest()
        {
            if (!telefono)
            {
                Phone.Init();
                Head.Register();
                telefono = true;
            }
            StandInStorage.UseMemory();
            // The app's static state starts as in a new process: the values its static
            // initializers gave, taken once before the app first ran; fresh objects where they
            // made one.
            foreach (var (campo, valore) in Statici.Value)
                campo.SetValue(null, valore == null || valore is string || valore is Delegate || valore.GetType().IsValueType || valore.GetType().GetConstructor(Type.EmptyTypes) == null
                    ? valore : Activator.CreateInstance(valore.GetType()));
            Backend = BackendServer.Start();
        }

        /// <summary>
        /// Starts the app as the phone does: new App() and its start. Unless primoAvvio, the app
        /// was launched once before on this phone.
        /// </summary>
        protected static void Avvia(bool primoAvvio = false)
        {
            if (!primoAvvio)
                VersionTracking.Track();
            Head.Start();
        }

        /// <summary>
        /// Waits for the text on the screen, allowing the phone's permission questions on the way.
        /// </summary>
        protected static void Attendi(string testo, int secondi = 20)
        {
            DateTime fine = DateTime.Now.AddSeconds(secondi);
            while (DateTime.Now < fine)
            {
                if (Phone.PendingAlert?.Title?.StartsWith("Allow AlleLin") == true)
                    Phone.Answer("Allow");
                else if (Phone.WaitForText(testo, TimeSpan.FromMilliseconds(300)) && Phone.WaitIdle() && Phone.PendingAlert?.Title?.StartsWith("Allow AlleLin") != true)
                    return;
            }
            Assert.Fail("not on the screen: " + testo + "\n" + Phone.Screen);
        }

        protected static void Accedi(string username = "mario.rossi", string password = "Password1!")
        {
            Avvia();
            Attendi("Accedi");
            Phone.Do("type Username " + username);
            Phone.Do("type Password " + password);
            Phone.Do("tap Accedi");
        }

        public void Dispose()
        {
            Backend.StopAsync().GetAwaiter().GetResult();
            Backend.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
