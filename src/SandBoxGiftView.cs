/*
 * Closes the sandbox gift panel and calls SandBoxVideoAD on the current Android activity; this
 * script grants no reward itself.
 */
using UnityEngine;

public class SandBoxGiftView : MonoBehaviour {
    public void VideoClick()
    {
        this.gameObject.SetActive(false);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("SandBoxVideoAD");

            }
        }
    }
}
