/*
 * Banner position, either top or bottom, numbered one and two.
 */
using UnityEngine;

public enum IronSourceBannerPosition{

	TOP = 1,
	BOTTOM = 2,
}
