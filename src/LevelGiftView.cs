/*
 * Closes the level gift panel and calls LevelVideoAD on the current Android activity; the script
 * itself grants no reward.
 */
using UnityEngine;

public class LevelGiftView : MonoBehaviour {

    
    public void VideoClick()
    {
        this.gameObject.SetActive(false);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("LevelVideoAD");

            }
        }
    }
}
