/*
 * Kinds of ad request: interstitial is 1, rewarded video 2.
 */
using UnityEngine;

public enum RequestedAdType{

	InterstitialAd = 1,
	RewardedVideoAd = 2
}
