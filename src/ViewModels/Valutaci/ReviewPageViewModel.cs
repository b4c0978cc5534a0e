using Plugin.StoreReview;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.Valutaci
{
    /// <summary>
    /// Binding context of ReviewPage: sending the review asks the store for the app's review.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ReviewPageViewModel : BaseViewModel
    {
        public Command SubmitCommand { get; }

        public ReviewPageViewModel()
        {
            SubmitCommand = new Command(() => CrossStoreReview.Current.RequestReview());
        }
    }
}
