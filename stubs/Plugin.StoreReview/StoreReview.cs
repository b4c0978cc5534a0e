// Stands in for Plugin.StoreReview: the review page asks the store for a review of the app; a
// store stand-in only reports what it was asked.
using System;

namespace Plugin.StoreReview
{
    public class CrossStoreReview
    {
        public static CrossStoreReview Current { get; } = new CrossStoreReview();

        public void RequestReview() => Console.WriteLine("[phone] the store would ask for a review of this app");
    }
}
