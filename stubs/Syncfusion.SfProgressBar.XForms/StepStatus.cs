// Stands in for Syncfusion.SfProgressBar.XForms (NuGet Syncfusion.Xamarin.SfProgressBar): the step
// states the registration view models keep; no progress control is shown by the app.
namespace Syncfusion.XForms.ProgressBar
{
    public enum StepStatus { NotStarted, InProgress, Completed }
}
