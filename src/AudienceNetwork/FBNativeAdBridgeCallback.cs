/*
 * Callback shapes for native ad events, with internal forms that add an integer unique id.
 */
namespace AudienceNetwork
{
    public delegate void FBNativeAdBridgeCallback();

    public delegate void FBNativeAdBridgeErrorCallback(string error);

    internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);

    internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
}
