/*
 * Closes the daily gift panel, then calls DayVideoAD on the Android activity when the toggle is
 * on, or else grants 50 gems directly and saves the total under fenshu.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayGiftView : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void VideoClick()
    {
        this.gameObject.SetActive(false);
        // Finds the toggle by hierarchy position, as the first child of the first child.
        if (transform.GetChild(0).GetChild(0).gameObject.GetComponent<Toggle>().isOn)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("DayVideoAD");

                }
            }
        }
        else
        {
            SaveData.Instance.Gems += 50;
            PlayerPrefs.SetInt("fenshu", SaveData.Instance.Gems);
        }
        

    }
}
