/*
 * Interface over a custom native template ad: callers read its template id, asset names, and text
 * or image bytes by key, and report clicks and impressions back through it.
 */
namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    // Defines a wrapper interface which encapsulates a CustomNativeTemplateAd.
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        System.Collections.Generic.List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();

        byte[] GetImageByteArray(string key);
    }
}
