// Stand-in for the game framework's ads manager (interstitial and banner sequences).
using UnityEngine;

public static class GSF_AdsManager
{
    public static void ShowInterstitial(int SequenceID, string Place)
    {
        Debug.Log("Ads: show interstitial sequence " + SequenceID + " at \"" + Place + "\"");
    }

    public static void ShowBanner(int SequenceID, string Place)
    {
        Debug.Log("Ads: show banner sequence " + SequenceID + " at \"" + Place + "\"");
    }

    public static void HideBanner()
    {
        Debug.Log("Ads: hide banner");
    }
}
