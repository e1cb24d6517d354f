/*
 * Selects the AmplifyColor quality level, either Mobile or Standard.
 */
using UnityEngine;

namespace AmplifyColor
{
	public enum Quality
	{
		Mobile,
		Standard
	}
}
