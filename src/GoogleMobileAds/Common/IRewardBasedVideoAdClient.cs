/*
 * Client for reward-based video ads: it raises lifecycle events from loading through opening,
 * starting, completing and closing, and exposes calls to create the ad, check whether it is
 * loaded, set the user id, show the ad and name the mediation adapter class.
 */
namespace GoogleMobileAds.Common
{
    using System;

    public interface IRewardBasedVideoAdClient
    {
        event EventHandler<EventArgs> OnAdCompleted;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<EventArgs> OnAdStarted;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdOpening;

        void CreateRewardBasedVideoAd();

        bool IsLoaded();

        string MediationAdapterClassName();

        void SetUserId(string userId);

        void ShowRewardBasedVideoAd();
    }
}
