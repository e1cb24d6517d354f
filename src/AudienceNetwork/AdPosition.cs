/*
 * Ad placement on screen: custom, top or bottom of the view.
 */
namespace AudienceNetwork
{
    public enum AdPosition
    {
        CUSTOM,
        TOP,
        BOTTOM
    }
}
