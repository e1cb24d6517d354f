/*
 * Chooses how ads are picked for showing: round robin or by priority.
 */
using System.Runtime.CompilerServices;

public enum ConsoliAdsShowAdMechanism
{
	RoundRobin = 1,
	Priority = 2
}
