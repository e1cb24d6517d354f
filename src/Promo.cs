/*
 * Promo display kinds: a banner, zero, or a frame, one.
 */
using UnityEngine;

public enum Promo{

	Banner = 0,
	Frame = 1
}
