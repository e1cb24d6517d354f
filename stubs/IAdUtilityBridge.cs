// Stand-in for the ad network SDK's utility bridge interface (namespace AudienceNetwork.Utility).
namespace AudienceNetwork.Utility
{
    internal interface IAdUtilityBridge
    {
        double deviceWidth();

        double deviceHeight();

        double width();

        double height();

        double convert(double deviceSize);

        void prepare();
    }
}
