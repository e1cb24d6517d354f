/*
 * Progress reporting signature: an id, a double progress and a completion callback.
 */
using System;
using System.Runtime.CompilerServices;

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
