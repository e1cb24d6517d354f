using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class GSF_MainMenu : MonoBehaviour {
    public GameObject DayVideoAD;
    public Sprite MusicOn;
    public Sprite MusicOff;
    public Button MusicBtn;
    private int musicState;
    public GameObject SandBoxGift;
    [Header("Scene Selection")]
    public Scenes NextScene;
    [Header("UI Panels")]
    public GameObject HelpScreen;                                  // The game object that contains the help screen stuff
    public GameObject ExitDialogue;                                // The game objet that contains the exit dialogue stuff.    
    public GameObject LoadingScreen;                               // The game object that contains the loading screen stuff..
    public Image FillBar;                                          // Image used for the loading bar when loading the level.
    public GameObject BG;
    public GameObject guanbi;                                      //关闭按钮
    public Text Gems;                                              // Text that store the currency of the game.

    [Header("Ad Sequence ID")]
    public int SequenceID;                                         // ID used when you want to show the banner.


    public bool LoadingSequence;                                 //是否开启加载场景时广告   //是否开启
    public int LoadingSequenceID;                                //加载场景让明广告的ID  //开启后的ID

    private AsyncOperation async;
    private IEnumerator showGuanbiRoutine;                         // The running ShowGuanbi, so a claim or close can stop it.



    private void Awake()
    {
        SaveData.Instance.Gems = PlayerPrefs.GetInt("fenshu");
    }




    // Use this for initialization
    void Start()
    {
        AudioListener.pause = false; // Unpause the game sound if its paused.
        // A missing "Music" key reads as 0, so a fresh install starts with sound on.
        if (PlayerPrefs.GetInt("Music",0) == 0)
        {
            MusicBtn.GetComponent<Image>().sprite = MusicOn;
                AudioListener.pause = false;
                musicState = 0;
        }
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            MusicBtn.GetComponent<Image>().sprite = MusicOff;
                AudioListener.pause = true;
                musicState = 1;
        }
       

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Main Menu");
        Time.timeScale = 1;

        if (!GameManager.Instance.Initialized)
        {
            InitializeGame();                                     // Init the game if its not initialized.
        }
        InitializeUI();                                          //The Ui components initialization.
        UpdateGemsMainMenu();


        if (GSF_SplashScreen.IsDayShow == false && GSF_SplashScreen.Num == "2")
        {
            DayVideoAD.SetActive(true);
            GSF_SplashScreen.IsDayShow = true;
            int LastDay = DateTime.Today.Day;
            // LastDay stores the day of the month, except that the 30th and 31st are stored as 0.
            // For example, opening on the 31st saves 0 and opening on the 12th saves 12.
            if (DateTime.Today.Day == 30 || DateTime.Today.Day == 31)
            {
                LastDay = 0;
            }
            PlayerPrefs.SetInt("LastDay", LastDay);
        }
        StartCoroutine(showGuanbiRoutine = ShowGuanbi());

    }

    /// <summary>
    /// The Initialized flag makes this load happen once per run, even when the menu scene is
    /// entered again later.
    /// </summary>
    private void InitializeGame()
    {
        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        GameManager.Instance.Initialized = true;
    }


    private void ShowAds(int id)
    {
        GSF_AdsManager.ShowInterstitial(id, "Main Menu");                          // Show the desired full screen ad sequence.
        GSF_AdsManager.ShowBanner(id, "Main Menu");                                // Show the desired banner ad sequence.
    }



    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame so that gems granted by ad callbacks appear without an explicit
        // UpdateGemsMainMenu call.
        Gems.text = SaveData.Instance.Gems.ToString();                               // Update the gems in the gift card.

        // Show the exit dialogue if the back key is pressed on android.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            ExitDialogue.SetActive(true);
        }

        // Updates the fill amount of the image loadingbar fill amount.
        if (async != null)
        {
            FillBar.fillAmount = async.progress;
            // LoadSceneAsync progress stops near 0.9 while the scene waits to activate, so the bar
            // jumps to full from that point instead of resting at 90%.
            if (async.progress >= 0.9f)
            {
                FillBar.fillAmount = 1.0f;
            }
        }

        // HomeAndio is a one-shot flag polled every frame. Clearing it after the 100-gem payout
        // means each time it is set to 1 grants exactly once. The balance is saved under "fenshu"
        // straight away.
        if (PlayerPrefs.GetInt("HomeAndio") == 1)
        {
            SaveData.Instance.Gems += 100;
            PlayerPrefs.SetInt("fenshu", SaveData.Instance.Gems);
            PlayerPrefs.SetInt("HomeAndio", 0);
        }

        
    }
    IEnumerator ShowGuanbi()
    {
        // The guanbi button appears only after three seconds.
        yield return new WaitForSeconds(3f);
        guanbi.SetActive(true);
    }
    public void MusicClick()
    {
        // musicState cycles 0 -> 1 -> 2 -> 0. A value of 1 means sound is off. It must match the
        // "Music" pref that Start reads, which is why Start seeds musicState from that pref.
        musicState++;
        if (musicState == 1)
        {
            MusicBtn.GetComponent<Image>().sprite = MusicOff;
                AudioListener.pause = true;
            PlayerPrefs.SetInt("Music", 1);
        }
        if (musicState == 2)
        {
            MusicBtn.GetComponent<Image>().sprite = MusicOn;
                AudioListener.pause = false;
                musicState = 0;
            PlayerPrefs.SetInt("Music", 0);

        }
    }
    public void ExitGame()
    {
        Debug.Log("点击退出");
        // Calls U3DToAndroidExit on the current Unity activity. This works only in an Android
        // player whose activity defines that method.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("U3DToAndroidExit");

            }
        }
    }
    private void InitializeUI()
    {
        HelpScreen.SetActive(false);             // Deactivate the help screen.    
        ExitDialogue.SetActive(false);               // Deactivate the exit dialogue.
    }



    #region UI
    public void PlayBtn()
    {
        GameManager.Instance.Sandbox = false;                              // Launcch the game in story mode.
        // The enum name is used as the scene name, so it must match a scene in the build exactly.
        SceneManager.LoadScene(NextScene.ToString());                      // Load the desired next scene specified in the inspector.
    }
    //看广告视频免费领钻石按钮
    public void Guankashipin()
    {
        Admanager.Instance.HomeAndio();
    }
    public void RemoveAds()
    {
        GSF_InAppController.Instance.BuyInAppProduct(0);                   // Remove ads for the user.
    }

    public void RestorePurchases()
    {
        GSF_InAppController.Instance.RestorePurchases();                   // Restore purchases.
    }

    public void ShowRateUs()
    {
        NPBinding.Utility.RateMyApp.AskForReviewNow();                     // Show the 5 star rate us card.
    }

    public void UpdateGemsMainMenu()
    {
        Gems.text = SaveData.Instance.Gems.ToString();                     // Update the gems in the main menu.
    }

    //新手钻石礼包领取
    public void Onclicklingqu()
    {
        // When "Hei" is 1, the gift goes through Admanager's HomeAndio path instead of crediting
        // gems here. Any other value, including a missing key, credits 100 gems directly.
        if (PlayerPrefs.GetInt("Hei") == 1)
        {
            Admanager.Instance.HomeAndio();
            BG.SetActive(false);
        }
        if (PlayerPrefs.GetInt("Hei") != 1)
        {
            SaveData.Instance.Gems += 100;
            PlayerPrefs.SetInt("fenshu", SaveData.Instance.Gems);
            BG.SetActive(false);
        }
        StopCoroutine(showGuanbiRoutine);
    }
    public void Onclickguanbi()
    {
        BG.SetActive(false);
        StopCoroutine(showGuanbiRoutine);
    }
    //开始游戏按钮
    public void SandboxMode()
    {
        // When Num is "2", sandbox stays behind the gift panel until "Sand" becomes 1. Only
        // SandBoxVideoAD_CallBack sets it, so after one rewarded video this method loads directly.
        if(GSF_SplashScreen.Num == "2" && PlayerPrefs.GetInt("Sand",0) == 0)
        {
            SandBoxGift.SetActive(true);

            return;
}
        print("1");
        LoadingScreen.SetActive(true);                 // Activate the loading screen.
        StartCoroutine(LevelStart());            // Start the level loading coroutine.
        GameManager.Instance.Sandbox = true;               // Launch the game in sand box mode.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "SandBox");            // Analytics 
    }

    public void EpicSelection()
    {
        LoadingScreen.SetActive(true);                 // Activate the loading screen.
        StartCoroutine(Epic());                // Start the level loading coroutine.
    }

    public void Exit()
    {
        Application.Quit();                                               // Exit the game.
    }

    public void ResetSaveData()
    {

        // The order matters: delete the stored file first so that LoadProgress starts from a fresh
        // SaveData and not the old progress.
        SaveData.Instance = null;                                          // Make the save data instace null.
        GSF_SaveLoad.DeleteProgress();                                         // Delete the save data file.
        SaveData.Instance = new SaveData();                                // Create the new instance of the save data.
        GSF_SaveLoad.LoadProgress();                                           // Load the newly created save file.
    }

    public void MoreFunBtn()
    {

    }


    #endregion





    #region Scene Loading Logic
    IEnumerator LevelStart()
    {
        if (LoadingSequence)
        {
            ShowAds(LoadingSequenceID, "Loading Screen");      // Ads sequence 
            // This is a fixed three-second pause. It is not tied to the ad actually finishing.
            yield return new WaitForSeconds(3);                                      // Wait till the ad is finished playing for three second.
        }
        // Scenes.GamePlay.ToString() must match the scene name in the build.
        async = SceneManager.LoadSceneAsync(Scenes.GamePlay.ToString());
        FillBar.fillAmount = async.progress;                                             // Update the fill amount of the loading bar.
        yield return async;                                                              // Load it.
    }

    IEnumerator Epic()
    {
        if (LoadingSequence)
        {
            ShowAds(LoadingSequenceID, "Loading Screen");      // Ads sequence 
            yield return new WaitForSeconds(3);                                      // Wait till the ad is finished playing for three second.
        }
        async = SceneManager.LoadSceneAsync(Scenes.PlayerSelection.ToString());
        FillBar.fillAmount = async.progress;                                             // Update the fill amount of the loading bar.
        yield return async;                                                              // Load it.
    }


    /// <summary>
    /// This overload shows only the interstitial. The one-argument ShowAds also shows a banner.
    /// </summary>
    private void ShowAds(int id, string SceneName)
    {
        GSF_AdsManager.ShowInterstitial(id, SceneName);
    }

    #endregion



    public void RemoveBanner()
    {
        GSF_AdsManager.HideBanner();
    }


    public void ShowBanner()
    {
        GSF_AdsManager.ShowBanner(SequenceID, "Main Menu");
    }

    public void DayVideoAD_CallBack()
    {
        // Rewarded-video payout: 100 gems, saved to "fenshu" immediately so the balance survives a
        // restart.
        SaveData.Instance.Gems += 100;
        PlayerPrefs.SetInt("fenshu", SaveData.Instance.Gems);
        GSF_SplashScreen.IsDayShow = true;
    }

    public void UpdateVideoAD_CallBack()
    {
        SaveData.Instance.Gems += 100;
        PlayerPrefs.SetInt("fenshu", SaveData.Instance.Gems);
        GSF_SplashScreen.IsUpdateShow = true;
    }

    public void SandBoxVideoAD_CallBack()
    {
        LoadingScreen.SetActive(true);                 // Activate the loading screen.
        StartCoroutine(LevelStart());            // Start the level loading coroutine.
        GameManager.Instance.Sandbox = true;               // Launch the game in sand box mode.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "SandBox");            // Analytics 
        // Marks the sandbox gift as earned, so SandboxMode stops showing SandBoxGift.
        PlayerPrefs.SetInt("Sand", 1);
    }
}
