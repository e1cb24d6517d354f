/*
 * Reports the ad SDK build version as a constant string through a static getter.
 */
namespace AudienceNetwork {
  public class SdkVersion {
    public static string Build {
      get { return "4.28.0"; }
    }
  }
}
