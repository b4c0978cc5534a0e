// Stands in for Plugin.StoreReview. The app only imports the namespace and calls nothing from
// it; a store stand-in only reports what it was asked.
using System;

namespace Plugin.StoreReview
{
    public class CrossStoreReview
    {
        public static CrossStoreReview Current { get; } = new CrossStoreReview();

        public void RequestReview() => Console.WriteLine("[phone] the store would ask for a review of this app");

        public void OpenStoreReviewPage(string appId) => Console.WriteLine("[phone] the phone would open the store's review page for " + appId);
    }
}
