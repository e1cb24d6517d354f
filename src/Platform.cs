/*
 * Store platforms, coded 41 to 43 rather than from zero.
 */
using UnityEngine;

public enum Platform{

	Google = 41,
	Apple = 42,
	Amazon = 43
}
