/*
 * Handles a click on the update gift panel by hiding the panel first. If the Toggle on its first
 * grandchild is on, it asks the current Android activity to play an update video ad; otherwise it
 * grants 50 gems right away and saves the new total.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 更新按钮
/// </summary>
public class UpdateGiftView : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    public void VideoClick()
    {
        this.gameObject.SetActive(false);
        // Needs a first child with its own first child that has a Toggle; if that child is
        // missing, GetChild throws, and if the Toggle is missing, isOn fails.
        if (this.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Toggle>().isOn)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    //调用安卓插件的UpdateVideoAD方法
                    jo.Call("UpdateVideoAD");
                }
            }
        }
        else
        {
            // For example, 120 gems become 170, and the total is stored in PlayerPrefs.
            SaveData.Instance.Gems += 50;
            PlayerPrefs.SetInt("fenshu", SaveData.Instance.Gems);
        }
        
    }
}
