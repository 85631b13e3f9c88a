/*
 * Keeps one banner and one interstitial ad: Start loads the first interstitial, and
 * ShowInterstitial shows it only when loaded and then loads the next. RequestBanner and
 * DestroyBannerAd create and remove the banner, and bannerViewShowed records whether one is up.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobAds : MonoBehaviour
{
    // Google's sample ad units.
    private const string bannerId = "ca-app-pub-3940256099942544/6300978111";
    private const string interstitialId = "ca-app-pub-3940256099942544/1033173712";

    public bool bannerViewShowed;
    private BannerView bannerView;
    private InterstitialAd interstitial;

    void Start()
    {
        RequestInterstitial();
    }

    public void RequestBanner()
    {
        bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest());
        bannerViewShowed = true;
    }

    public void DestroyBannerAd()
    {
        // Needs RequestBanner first: without it bannerView is null and this throws
        // NullReferenceException.
        bannerView.Destroy();
        bannerViewShowed = false;
    }

    private void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest());
    }

    // Shows the loaded interstitial, then loads the next one.
    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }
}
