/*
 * Callback shapes for rewarded video ad events; the internal forms also pass an integer unique id
 * for the ad instance.
 */
namespace AudienceNetwork
{
    public delegate void FBRewardedVideoAdBridgeCallback();

    public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);

    internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback(int uniqueId, string error);

    internal delegate void FBRewardedVideoAdBridgeExternalCallback(int uniqueId);
}
