/*
 * Analytics providers, numbered one to three with no zero member.
 */
using UnityEngine;

public enum CAAnalytics{

	FireBaseAnalytics = 1,
	GoogleAnalytics = 2,
	FlurryAnalytics = 3
}
