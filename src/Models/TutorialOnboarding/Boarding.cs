/*
 * One onboarding page read from the JSON keys path, titolo and descrizione; RotatorItem holds its
 * view and is left out of serialization.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.Models.TutorialOnboarding
{ 
    [Preserve(AllMembers = true)]
    public class Boarding
    {
        [JsonProperty("path")]
        public string ImagePath { get; set; }
        [JsonProperty("titolo")]
        public string Header { get; set; }
        [JsonProperty("descrizione")]
        public string Content { get; set; }
        [JsonIgnore]
        public View RotatorItem { get; set; }
    }
}
