// Stand-in for the ad network SDK's Android utility bridge (namespace AudienceNetwork.Utility): it asks the Android activity for the screen.
using UnityEngine;

namespace AudienceNetwork.Utility
{
    internal class AdUtilityBridgeAndroid : AdUtilityBridge
    {
        /// <summary>
        /// The resources of the current activity: its display metrics give the screen in pixels,
        /// its configuration in density-independent units.
        /// </summary>
        private static AndroidJavaObject resources()
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    return activity.Call<AndroidJavaObject>("getResources");
                }
            }
        }

        private static AndroidJavaObject displayMetrics()
        {
            return resources().Call<AndroidJavaObject>("getDisplayMetrics");
        }

        private static AndroidJavaObject configuration()
        {
            return resources().Call<AndroidJavaObject>("getConfiguration");
        }

        public override double deviceWidth()
        {
            return displayMetrics().Get<int>("widthPixels");
        }

        public override double deviceHeight()
        {
            return displayMetrics().Get<int>("heightPixels");
        }

        public override double width()
        {
            return configuration().Get<int>("screenWidthDp");
        }

        public override double height()
        {
            return configuration().Get<int>("screenHeightDp");
        }

        /// <summary>
        /// Like the base class, the answer is the ratio of device pixels to units: the display
        /// density.
        /// </summary>
        public override double convert(double deviceSize)
        {
            return displayMetrics().Get<float>("density");
        }

        /// <summary>
        /// Gives the calling thread a message loop if it has none yet.
        /// </summary>
        public override void prepare()
        {
            using (AndroidJavaClass looper = new AndroidJavaClass("android.os.Looper"))
            {
                if (looper.CallStatic<AndroidJavaObject>("myLooper") == null)
                {
                    looper.CallStatic("prepare");
                }
            }
        }
    }
}
