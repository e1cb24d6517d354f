using UnityEngine;

public class DoubleGiftView : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void VideoClick()
    {
        // Hides the panel, then asks the activity for DoubleVideoAD. This class grants no gems
        // itself.
        this.gameObject.SetActive(false);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("DoubleVideoAD");

            }
        }

    }
}
