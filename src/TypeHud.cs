/*
 * HUD change direction: none, increasing or decreasing, zero to two.
 */
using UnityEngine;

public enum TypeHud
{
	None,
	Increasing,
	Decreasing
}
