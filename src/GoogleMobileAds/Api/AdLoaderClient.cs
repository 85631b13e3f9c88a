/*
 * Declares a native ad type with a single value and a loader client interface whose LoadAd takes
 * an AdRequest and whose events report a failed load or a loaded custom template ad.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum NativeAdType {
    CustomTemplate,
    }
}
namespace GoogleMobileAds.Common
{
    // Defines a client for AdLoader instances.
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
