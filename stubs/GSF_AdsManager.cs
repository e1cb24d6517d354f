// Stand-in for the game framework's ads manager (interstitial and banner sequences). No ad is shown:
// it starts the ad network's pieces as the real one does (the advertising id, the banner's size from
// the device) and prints what it was asked.
using AudienceNetwork.Utility;
using UnityEngine;

public static class GSF_AdsManager
{
    static bool Initialized;

    static void Initialize()
    {
        if (Initialized)
            return;
        Initialized = true;
        AdvertisementIdentifierWrapper.init("GSF_AdsManager");
    }

    public static void ShowInterstitial(int SequenceID, string Place)
    {
        Initialize();
        Debug.Log("Ads: show interstitial sequence " + SequenceID + " at \"" + Place + "\"");
    }

    public static void ShowBanner(int SequenceID, string Place)
    {
        Initialize();
        IAdUtilityBridge device = AdUtilityBridge.Instance;
        Debug.Log("Ads: show banner sequence " + SequenceID + " at \"" + Place + "\", " + device.width() + " wide of " + device.deviceWidth() + " pixels");
    }

    public static void HideBanner()
    {
        Debug.Log("Ads: hide banner");
    }
}
