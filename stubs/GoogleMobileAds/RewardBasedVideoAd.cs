// Stand-in for the GoogleMobileAds.Api ad service's RewardBasedVideoAd (the package is not here): one shared video that loads, rewards and closes on later frames; written from the game's callers.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd shared = new RewardBasedVideoAd();
        private bool loaded;

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public static RewardBasedVideoAd Instance { get { return shared; } }

        internal static void Reset() => shared = new RewardBasedVideoAd();

        // Loaded for a non-empty ad unit ID, failed for an empty one.
        public void LoadAd(AdRequest request, string adUnitId)
        {
            EngineHost.NextFrame(() =>
            {
                if (string.IsNullOrEmpty(adUnitId))
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                else
                    loaded = true;
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            EngineHost.NextFrame(() =>
            {
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
