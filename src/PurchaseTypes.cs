/*
 * Currency a purchase uses: none, coins, gems, or both together.
 */
using UnityEngine;

public enum PurchaseTypes
{
	None,
	Coins,
	Gems,
	Both
}
