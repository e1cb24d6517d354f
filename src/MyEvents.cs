using UnityEngine;
using System;

/// <summary>
/// Serializable event ids; LENGTH is 2, the count of the members before it.
/// </summary>
[Serializable]
public enum MyEvents
{
	CHANGE_COLOR,
	JUMP,
	LENGTH
}
