/*
 * IronSource banner sizes numbered one to five; any use of the Obsolete TABLET_BANNER raises a
 * compiler warning.
 */
using UnityEngine;
using System;

public enum IronSourceBannerSize{
	
	BANNER = 1,
	LARGE_BANNER = 2,
	RECTANGLE_BANNER = 3,
	[System.Obsolete]
	TABLET_BANNER = 4,
	SMART_BANNER = 5,
}
