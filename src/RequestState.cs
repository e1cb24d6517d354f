/*
 * Request lifecycle states, numbered one to four from idle to failed.
 */
using UnityEngine;

public enum RequestState
{

	Idle = 1,

	Requested = 2,

	Completed = 3,

	Failed = 4
}
