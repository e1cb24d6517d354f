/*
 * Supplies screen sizes and a size conversion for ads, with one shared instance chosen by platform
 * when the class is initialized.
 */
using UnityEngine;

namespace AudienceNetwork.Utility
{
    internal class AdUtilityBridge : IAdUtilityBridge
    {
        internal AdUtilityBridge() { }

        /// <summary>
        /// The macOS editor gets this class with its fixed sample values; every other platform gets
        /// AdUtilityBridgeAndroid.
        /// </summary>
        private static IAdUtilityBridge createInstance()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                    return new AdUtilityBridge();
                default:
                    return new AdUtilityBridgeAndroid();
            }
        }

        public static readonly IAdUtilityBridge Instance = createInstance();

        public virtual double deviceWidth()
        {
            return 2208;
        }

        public virtual double deviceHeight()
        {
            return 1242;
        }

        public virtual double width()
        {
            return 1104;
        }

        public virtual double height()
        {
            return 621;
        }

        public virtual double convert(double deviceSize)
        {
            // Returns 2 for any input, which is the ratio of the fixed device width 2208 to the
            // width 1104.
            return 2;
        }

        public virtual void prepare() { }
    }
}
