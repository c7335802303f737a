// Stand-in for the GoogleMobileAds.Api ad service's BannerView (the package is not here): a load answers on a later frame; written from the game's callers.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string adUnitId;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => this.adUnitId = adUnitId;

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
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        // Nothing is drawn, so showing and hiding change nothing.
        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Destroy() => destroyed = true;
    }
}
