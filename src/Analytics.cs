/*
 * Lists analytics providers, where zero means no analytics is used.
 */
using UnityEngine;

public enum Analytics{

	NoAnalytics = 0,
	Google = 16,
	Flurry = 17,
}
