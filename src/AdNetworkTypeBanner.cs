/*
 * Lists banner ad networks, with fixed explicit numeric codes for each.
 */
using UnityEngine;

public enum AdNetworkTypeBanner{

	ADMOBBANNER = 28,
	APPLOVINBANNER = 42,
}
