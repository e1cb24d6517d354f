using UnityEngine;

public class AdvertisementIdentifierWrapper {
	static AndroidJavaObject activityContext;
	static AndroidJavaObject _plugin;

	//pass the name of gameobject which has PluginCallback script attached to it.
	public static bool init (string gameObjectName) {
		using (AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			// Only the class wrapper is disposed. The activity reference stays cached in a static
			// for the plugin call.
			activityContext = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
		}

		using (AndroidJavaClass advertisingIDClass = new AndroidJavaClass("com.consoliadsplugin.helper.AdvertisingIDUnityWrapper")) {
			_plugin = advertisingIDClass.CallStatic<AndroidJavaObject>("getInstance");//get sington object
		}

		// The plugin reports the ID to the named GameObject. The bool is only the call's immediate
		// return.
		return _plugin.Call<bool>("generateAdvertisingId",activityContext,gameObjectName);
	}
}
