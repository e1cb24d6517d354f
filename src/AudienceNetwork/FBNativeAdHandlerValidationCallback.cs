/*
 * Reports through one flag whether a native ad handler validated successfully.
 */
namespace AudienceNetwork
{
    public delegate void FBNativeAdHandlerValidationCallback(bool success);
}
