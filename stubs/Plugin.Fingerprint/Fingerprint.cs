// Stands in for Plugin.Fingerprint: the console phone has a fingerprint sensor unless a test
// sets CrossFingerprint.HasSensor = false. AuthenticateAsync asks the person through a
// Xamarin.Forms action sheet on the main thread: title "<Title> - <Reason>", choices
// "Touch the sensor (recognised)" / "Touch the sensor (not recognised)", cancel = CancelTitle.
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;

namespace Plugin.Fingerprint.Abstractions
{
    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason) { Title = title; Reason = reason; }
        public string Title { get; }
        public string Reason { get; }
        public string CancelTitle { get; set; } = "Cancel";
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; internal set; }
    }
}

namespace Plugin.Fingerprint
{
    public class CrossFingerprint
    {
        public const string Recognised = "Touch the sensor (recognised)", NotRecognised = "Touch the sensor (not recognised)";

        public static bool HasSensor { get; set; } = true;

        public static CrossFingerprint Current { get; } = new CrossFingerprint();

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(HasSensor);

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config)
        {
            if (!HasSensor) return new FingerprintAuthenticationResult();
            var answer = await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayActionSheet(
                config.Title + " - " + config.Reason, config.CancelTitle, null, Recognised, NotRecognised));
            return new FingerprintAuthenticationResult { Authenticated = answer == Recognised };
        }
    }
}
