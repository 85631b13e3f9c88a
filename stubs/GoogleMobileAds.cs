// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): a plain ad stand-in that
// fetches nothing and logs what it would show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        private readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
        }

        public void LoadAd(AdRequest request) => Debug.Log("Ads stand-in: banner shown at " + position);

        public void Destroy() => Debug.Log("Ads stand-in: banner removed");
    }

    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId) { }

        /// <summary>
        /// Counts the ad as loaded at once; the real plugin fetches it over the network and is
        /// loaded only later.
        /// </summary>
        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Debug.Log("Ads stand-in: interstitial shown");
            loaded = false;
        }
    }
}
