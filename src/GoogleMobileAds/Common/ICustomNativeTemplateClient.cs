/*
 * Client for a custom native ad template: reads its id, the text and image bytes for each asset
 * key, and lists the asset names; it also reports clicks and impressions.
 */
using System.Collections.Generic;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();
        byte[] GetImageByteArray(string key);
        List<string> GetAvailableAssetNames();
        string GetText(string key);
        void PerformClick(string assetName);
        void RecordImpression();
    }
}
