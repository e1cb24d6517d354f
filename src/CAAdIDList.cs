/*
 * Holds advertising settings for each store as plain strings, in three groups marked by prefix: gp
 * for Google Play, am for Amazon and as for the App Store. The class has no logic of its own. It
 * only carries values that are set in the Unity Inspector or by the code that owns an instance,
 * and a reader picks the field that matches the current store. All three groups repeat the same
 * keys, except that the Amazon group has no more-apps or rate-us URL.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity store an instance as a field of a component and show its strings in the
/// Inspector; renaming a field drops the value saved under the old name.
/// </summary>
[Serializable]
public class CAAdIDList {
    /// <summary>
    /// Header only adds a label above the next field in the Inspector and changes no data.
    /// </summary>
    [Header("Google Play: Ad Keys")]
    public string gpMoreAppsURL;
    public string gpRateUsURL;
    public string gpConsoliadsAppKey;
    public string gpChartboostAppID;
    public string gpChartboostAppSignature;
    public string gpAdmobAppID;
    public string gpAdmobBannerAdUnitID;
    public string gpAdmobInterstitialAdUnitID;
    public string gpAdmobRewardedVideoAdUnitID;
    public string gpAdmobNativeAdUnitID;
    public string gpLeadboltAppKey;
    public string gpHeyzapID;
    public string gpRevmobMediaID;
    public string gpUnityadsAppID;
    public string gpAdcolonyAppID;
    public string gpAdcolonyZoneID;
    public string gpSupersonicAppKey;
    public string gpApplovinID;
    public string gpVungleID;
    public string gpTapJoyID;
    public string gpTapJoyPlacement;
    public string gpMobVistaAppID;
    public string gpMobVistaAppKey;
    public string gpMobVistaInterstitialID;
    public string gpMobVistaVideoID;
    public string gpFacebookInterstitialUnitId;
    public string gpFacebookRewardedUnitId;
    public string gpStartappDeveloperId;
    public string gpStartappApplicationId;
    public string gpKidozPubId;
    public string gpKidozSecToken;

    /// <summary>
    /// The blank line is only layout: these keys still belong to the Google Play group, which runs
    /// until the next Header.
    /// </summary>
    public string gpMopubIntesrstialAdUnit;
    public string gpMopubRewardedAdUnit;

    public string gpVunglePlacementName;

    /// <summary>
    /// The Amazon group starts with the app key because it has no more-apps or rate-us URL, so
    /// there is no Amazon value for those two links.
    /// </summary>
    [Header("Amazon Ad Keys")]
    public string amConsoliadsAppKey;
    public string amChartboostAppID;
    public string amChartboostAppSignature;
    public string amAdmobAppID;
    public string amAdmobBannerAdUnitID;
    public string amAdmobInterstitialAdUnitID;
    public string amAdmobRewardedVideoAdUnitID;
    public string amAdmobNativeAdUnitID;
    public string amLeadboltAppKey;
    public string amHeyzapID;
    public string amRevmobMediaID;
    public string amUnityadsAppID;
    public string amAdcolonyAppID;
    public string amAdcolonyZoneID;
    public string amSupersonicAppKey;
    public string amApplovinID;
    public string amVungleID;
    public string amTapJoyID;
    public string amTapJoyPlacement;
    public string amMobVistaAppID;
    public string amMobVistaAppKey;
    public string amMobVistaInterstitialID;
    public string amMobVistaVideoID;
    public string amFacebookInterstitialUnitId;
    public string amFacebookRewardedUnitId;
    public string amStartappDeveloperId;
    public string amStartappApplicationId;
    public string amKidozPubId;
    public string amKidozSecToken;

    public string amMopubIntesrstialAdUnit;
    public string amMopubRewardedAdUnit;

    public string amVunglePlacementName;

    /// <summary>
    /// The App Store group matches the Google Play group field for field, with as in place of the
    /// gp prefix.
    /// </summary>
    [Header("App Store: Ad Keys")]
    public string asMoreAppsURL;
    public string asRateUsURL;
    public string asConsoliadsAppKey;
    public string asChartboostAppID;
    public string asChartboostAppSignature;
    public string asAdmobAppID;
    public string asAdmobBannerAdUnitID;
    public string asAdmobInterstitialAdUnitID;
    public string asAdmobRewardedVideoAdUnitID;
    public string asAdmobNativeAdUnitID;
    public string asLeadboltAppKey;
    public string asHeyzapID;
    public string asRevmobMediaID;
    public string asUnityadsAppID;
    public string asAdcolonyAppID;
    public string asAdcolonyZoneID;
    public string asSupersonicAppKey;
    public string asApplovinID;
    public string asVungleID;
    public string asTapJoyID;
    public string asTapJoyPlacement;
    public string asMobVistaAppID;
    public string asMobVistaAppKey;
    public string asMobVistaInterstitialID;
    public string asMobVistaVideoID;
    public string asFacebookInterstitialUnitId;
    public string asFacebookRewardedUnitId;
    public string asStartappDeveloperId;
    public string asStartappApplicationId;
    public string asKidozPubId;
    public string asKidozSecToken;

    public string asMopubIntesrstialAdUnit;
    public string asMopubRewardedAdUnit;

    public string asVunglePlacementName;

}
