/*
 * Shows and hides this gift panel; the yes button hides it and then calls AndroidPay on the
 * current Android activity, while the no button only hides it.
 */
using UnityEngine;

public class GiftPanelWhiteView : MonoBehaviour {
	public void YesBtnClick()
    {
        this.gameObject.SetActive(false);
        //安卓
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("AndroidPay");

            }
        }

    }

    public void NoBtnClick () {
        this.gameObject.SetActive(false);
    }

    public void ShowPanel()
    {
        this.gameObject.SetActive(true);
    }
}
