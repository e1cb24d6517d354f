/*
 * Lists AdMob banner sizes, numbered one through five rather than from zero.
 */
using UnityEngine;

public enum AdmobBannerSize{

	Banner = 1,
	MediumRectangle = 2,
	IABBanner = 3,
	Leaderboard = 4,
	SmartBanner = 5
}
