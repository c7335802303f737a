// Stand-in for the GoogleMobileAds.Api ad service's InterstitialAd (the package is not here): loads and closes on later frames; written from the game's callers.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        // Loaded for a non-empty ad unit ID, failed for an empty one.
        public void LoadAd(AdRequest request)
        {
            EngineHost.NextFrame(() =>
            {
                if (destroyed)
                    return;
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
                if (!destroyed)
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }
    }
}
