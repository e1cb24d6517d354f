/*
 * Keeps one persistent instance that forwards ad and mode requests to the current Android activity
 * and records outcomes in PlayerPrefs. ShowAD, ShowPauseAD, Hei, Bai and HomeAndio each look up
 * the activity through UnityPlayer and call a Java method of the same name. UnHei, UnBai and
 * UnHomeAndio only write flags, and pressing W calls UnHei.
 */
using UnityEngine;

public class Admanager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so Instance stays the object that
    /// survives scene loads.
    /// </summary>
    public static Admanager Instance;

    float timer;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
       

    }

  

    public void ShowAD()
    {
        print("多");
        // Both Java handles are disposed after the call, and the activity is fetched fresh each
        // time rather than cached.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowAD");
                
            }
        }
    }

    public void ShowPauseAD()
    {
        print("多");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowPauseAD");

            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        // Pressing W on any frame sets the Hei flags through UnHei.
        if (Input.GetKeyDown(KeyCode.W))
        {

              UnHei();



        }
    }
    #region 黑包
    public void Hei()//hei
    {
        Debug.Log("-------------黑包-------------");

        #region java
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Hei");

            }
        }
        #endregion
    }
    /// <summary>
    /// Hei and Bai are written as a 0/1 pair, so afterwards only Hei reads 1.
    /// </summary>
    public void UnHei()
    {
        Debug.Log("这是黑包");
        PlayerPrefs.SetInt("Bai", 0);
        PlayerPrefs.SetInt("Hei", 1);
    }
    #endregion 

    #region 白包
    public void Bai()//白包
    {
        Debug.Log("-------------白包-------------");

        #region java
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Bai");

            }
        }
        #endregion
    }
    /// <summary>
    /// Mirror of UnHei: clears Hei and sets Bai.
    /// </summary>
    public void UnBai()
    {
        Debug.Log("这是白包");
        PlayerPrefs.SetInt("Hei", 0);
        PlayerPrefs.SetInt("Bai", 1);
    }

    #endregion 

    #region//首页看视频
    public void HomeAndio()
    {
        Debug.Log("-----------首页看视频-------------");

        #region java
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("HomeAndio");

            }
        }
        #endregion
    }
    public void UnHomeAndio()
    {
        Debug.Log("首页看视频");
        // Sets HomeAndio to 1, and nothing in this class clears it.
        PlayerPrefs.SetInt("HomeAndio", 1);
    }

    #endregion
}
