/*
 * Tests for the splash screen and the main menu. Gems are kept in the "fenshu" pref and progress
 * is saved to SaveData.json in the persistent data folder. Calls to the Android activity and to
 * the ads and billing services appear as lines in Host.Log. Replies from Android are simulated by
 * sending the callback method name to a scene object with SendMessage. NewRun restarts the game in
 * the same folder so that values saved in one run can be checked in the next.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The prefix the host puts on each logged call to the Android activity. Tests append the
    /// method name and "()".
    /// </summary>
    const string Activity = "[Android] com.unity3d.player.UnityPlayer.currentActivity.";

    static void ToMenu()
    {
        Stage.Open("SplashScreen");
        // 2.1 seconds passes the splash's wait, which ends between 1.9 and 2.1 seconds.
        Host.Run(2.1f);
    }

    static void Menu() { Stage.Fresh(); ToMenu(); }

    // A new run in the same save folder: prefs read back from their file, the game's statics as at launch.
    static void NewRun()
    {
        // The folder is read before Host.Reset, so the new run can point at the same save file.
        string folder = Application.persistentDataPath;
        Host.Reset();
        Host.Echo = false;
        Host.SetPersistentDataPath(folder);
        // GameManager's private static instance is cleared through reflection, so the next access
        // builds a new one. This throws if no such field exists.
        typeof(GameManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        SaveData.Instance = new SaveData();
        GSF_SplashScreen.IsDayShow = false;
        ToMenu();
    }

    /// <summary>
    /// The button name is the failure message. The Step lets the click's handlers run before the
    /// test reads state.
    /// </summary>
    static void Press(string name) { Assert.True(Host.PressButton(name), name); Host.Step(); }
    static void Send(string obj, string method) { Assert.True(Host.SendMessage(obj, method, null), method); Host.Step(); }
    /// <summary>
    /// The key is held for one frame and released on the next, so code that reads a key press sees
    /// it.
    /// </summary>
    static void Key(KeyCode key) { Input.SetKey(key, true); Host.Step(); Input.SetKey(key, false); Host.Step(); }
    static bool Shown(string name) { return Host.Find(name) != null; }
    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    static string MusicSprite { get { return Stage.Find<Image>("Music").sprite.name; } }
    /// <summary>
    /// PlayerPrefs returns 0 for keys that were never set, so (0, 0) means neither flag has been
    /// written.
    /// </summary>
    static (int, int) HeiBai { get { return (PlayerPrefs.GetInt("Hei"), PlayerPrefs.GetInt("Bai")); } }

    // Opening the menu
    [Fact]
    public void SplashOpensTheMenuWithSavedGemsTheDayGiftAndTheCloseButtonAfterThreeSeconds()
    {
        Stage.Fresh();
        // The gems saved in prefs before the splash must be what the menu shows.
        PlayerPrefs.SetInt("fenshu", 250);
        Stage.Open("SplashScreen");
        Host.Run(1.9f);
        Assert.Equal("SplashScreen", Scene);
        Host.Run(0.2f);
        Assert.Equal("MainMenu", Scene);
        Assert.Equal("250", Stage.Text("Gems"));
        Assert.Equal("MusicOn", MusicSprite);
        Assert.True(Shown("DayVideoAD"));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SaveData.json")));
        // The close button is hidden until between 2.8 and 3.1 seconds after the menu opens.
        Host.Run(2.8f);
        Assert.False(Shown("guanbi"));
        Host.Run(0.3f);
        Press("guanbi");
        Assert.False(Shown("BG"));
        Assert.Equal(250, PlayerPrefs.GetInt("fenshu"));
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("2", true)]
    [InlineData("1", false)]
    public void DayGiftShowsOnTheFirstMenuOfARunAndOnlyWhenNumIs2(string num, bool first)
    {
        Stage.Fresh();
        GSF_SplashScreen.Num = num;
        ToMenu();
        Assert.Equal(first, Shown("DayVideoAD"));
        // Reopening the menu in the same run must not show the day gift again.
        Stage.Open("MainMenu");
        Assert.False(Shown("DayVideoAD"));
    }

    [Fact]
    public void ProgressIsLoadedBackOnceARunAndWipedByResetSaveData()
    {
        Menu();
        string file = Path.Combine(Application.persistentDataPath, "SaveData.json");
        SaveData saved = JsonUtility.FromJson<SaveData>(File.ReadAllText(file));
        Assert.Equal(new SaveData().CharacterIDs.Count, saved.CharacterIDs.Count);
        saved.CharacterIDs[0].UpgradeID = 2;
        // The edited save is written straight to the file so that only the next run can pick it
        // up.
        File.WriteAllText(file, JsonUtility.ToJson(saved));
        PlayerPrefs.SetInt("fenshu", 70);
        NewRun();
        Assert.Equal(2, SaveData.Instance.CharacterIDs[0].UpgradeID);
        Assert.Equal("70", Stage.Text("Gems"));
        SaveData.Instance.CharacterIDs[1].UpgradeID = 1;
        // Reopening the menu within a run does not reload the file, so the in-memory edit to slot
        // 1 survives.
        Stage.Open("MainMenu");
        Assert.Equal(1, SaveData.Instance.CharacterIDs[1].UpgradeID);
        // Reset zeroes the upgrades both in memory and on disk, and it leaves the gems alone.
        Press("ResetSaveData");
        Assert.Equal(0, SaveData.Instance.CharacterIDs[0].UpgradeID);
        Assert.Equal(0, JsonUtility.FromJson<SaveData>(File.ReadAllText(file)).CharacterIDs[0].UpgradeID);
        Assert.Equal("70", Stage.Text("Gems"));
    }

    // Music
    [Fact]
    public void MusicButtonCyclesOffAndOnAndTheNextRunStartsFromTheSavedChoice()
    {
        Menu();
        Press("Music");
        Assert.Equal("MusicOff", MusicSprite);
        Assert.True(AudioListener.pause);
        // A Music pref of 1 means off, and 0 means on.
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        // The next run reads the pref and starts muted with the off sprite.
        NewRun();
        Assert.Equal("MusicOff", MusicSprite);
        Assert.True(AudioListener.pause);
        Press("Music");
        Assert.Equal("MusicOn", MusicSprite);
        Assert.False(AudioListener.pause);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Press("Music");
        Assert.Equal("MusicOff", MusicSprite);
    }

    // Menu gems
    [Fact]
    public void MenuGemsComeFromTheGiftTheVideoAndTheCallbacksAndAreSaved()
    {
        Menu();
        // The new-player gift grants 100 and closes BG. The four callbacks then bring the total to
        // 10400, and the total is saved.
        Press("Onclicklingqu");
        Assert.False(Shown("BG"));
        Assert.Equal("100", Stage.Text("Gems"));
        Press("Guankashipin");
        Assert.Contains(Activity + "HomeAndio()", Host.Log);
        Send("Admanager", "UnHomeAndio");
        Send("MainMenu", "DayVideoAD_CallBack");
        Send("MainMenu", "UpdateVideoAD_CallBack");
        Send("CoinManager", "AddCoin_CallBack");
        Assert.Equal("10400", Stage.Text("Gems"));
        Assert.Equal(10400, PlayerPrefs.GetInt("fenshu"));
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("UnHei", 0)]
    [InlineData("UnBai", 100)]
    public void NewPlayerGiftGoesThroughHomeAndioWhenHeiIsSetElseCredits100(string flag, int gems)
    {
        Menu();
        // UnHei sets the Hei flag, and the gift then asks HomeAndio and grants nothing directly.
        // UnBai lets it credit 100 at once.
        Send("Admanager", flag);
        Press("Onclicklingqu");
        Assert.Equal(gems == 0, Host.Log.Contains(Activity + "HomeAndio()"));
        Assert.Equal(gems, PlayerPrefs.GetInt("fenshu"));
        Assert.Equal(gems.ToString(), Stage.Text("Gems"));
        Assert.False(Shown("BG"));
    }

    [Fact]
    public void EachUnHomeAndioGrants100GemsOnce()
    {
        Menu();
        Send("Admanager", "UnHomeAndio");
        Host.Run(1);
        // After granting, the HomeAndio pref is left at 0, so each later UnHomeAndio grants once
        // more.
        Assert.Equal(0, PlayerPrefs.GetInt("HomeAndio"));
        Assert.Equal(100, PlayerPrefs.GetInt("fenshu"));
        Send("Admanager", "UnHomeAndio");
        Host.Run(1);
        Assert.Equal("200", Stage.Text("Gems"));
    }

    // Gift panels
    [Fact]
    public void GiftPanelsCloseAndAskTheActivity()
    {
        Menu();
        Press("GiftBtn");
        Press("YesBtn");
        Assert.False(Shown("GiftPanelWhite"));
        Press("GiftBtn");
        Assert.True(Shown("GiftPanelWhite"));
        Press("NoBtn");
        Assert.False(Shown("GiftPanelWhite"));
        // Across the Yes and No presses, exactly one AndroidPay call is logged.
        Assert.Single(Host.Log, l => l == Activity + "AndroidPay()");
        GameManager.Instance.Sandbox = true;
        Stage.Open("GamePlay");
        Stage.Find<NPCManager>("NPCManager").BattleCompleted.SetActive(true); // as a sandbox battle's end shows it
        // The two battle-end gift buttons only ask the activity for a video and close their
        // panels, with no gems granted.
        Press("DoubleVideoClick");
        Press("LevelVideoClick");
        Assert.False(Shown("DoubleGift") || Shown("LevelGift"));
        Assert.Contains(Activity + "DoubleVideoAD()", Host.Log);
        Assert.Contains(Activity + "LevelVideoAD()", Host.Log);
        Assert.Equal(0, PlayerPrefs.GetInt("fenshu"));
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("DayVideoAD", "Day", true)]
    [InlineData("DayVideoAD", "Day", false)]
    [InlineData("UpdateGift", "Update", true)]
    [InlineData("UpdateGift", "Update", false)]
    public void DayAndUpdateGiftsAskForTheVideoWhenTheToggleIsOnElseGrant50Gems(string panel, string kind, bool on)
    {
        Menu();
        // SetToggle returns false when the named toggle is not found.
        Assert.True(Host.SetToggle(kind + "Toggle", on));
        Press(kind + "VideoClick");
        Assert.False(Shown(panel));
        // With the toggle on, the video is requested and no gems are given. With it off, 50 gems
        // are granted directly.
        Assert.Equal(on, Host.Log.Contains(Activity + kind + "VideoAD()"));
        Assert.Equal(on ? 0 : 50, PlayerPrefs.GetInt("fenshu"));
        Assert.Equal(on ? "0" : "50", Stage.Text("Gems"));
    }

    // Admanager
    [Fact]
    public void AdmanagerIsOneInstanceKeptAcrossScenesAndReachesTheActivity()
    {
        Stage.Fresh();
        Stage.Open("SplashScreen");
        Admanager first = Admanager.Instance;
        Host.Run(2.1f);
        Stage.Open("MainMenu");
        // The Unity bool check fails if the first instance was destroyed. The equality then shows
        // that scene loads keep that same object as the instance.
        Assert.True(first && first == Admanager.Instance);
        Assert.Single(Host.Objects(), o => o.name == "Admanager");
        foreach (string m in new[] { "ShowAD", "ShowPauseAD", "Hei", "Bai", "HomeAndio" })
        {
            // Each message is forwarded to the activity method of the same name.
            Send("Admanager", m);
            Assert.Contains(Activity + m + "()", Host.Log);
        }
    }

    [Fact]
    public void UnHeiAndUnBaiKeepTheirFlagsExclusiveAndTheWKeyCallsUnHei()
    {
        Menu();
        Send("Admanager", "UnBai");
        Assert.Equal((0, 1), HeiBai);
        // The W key calls UnHei, which sets Hei and clears Bai, so the two flags never both read 1
        // here.
        Key(KeyCode.W);
        Assert.Equal((1, 0), HeiBai);
        Send("Admanager", "UnBai");
        Assert.Equal((0, 1), HeiBai);
    }

    // Menu navigation
    [Fact]
    public void SandboxOpensBehindItsVideoGiftThenLoadsTheBattlefieldInSandbox()
    {
        Menu();
        Press("SandboxMode");
        Assert.True(Shown("SandBoxGift"));
        // Without the video, waiting 4 seconds neither loads the battlefield nor shows the loading
        // screen.
        Host.Run(4);
        Assert.Equal("MainMenu", Scene);
        Assert.False(Shown("LoadingScreen"));
        Press("SandBoxVideoClick");
        Assert.False(Shown("SandBoxGift"));
        Assert.Contains(Activity + "SandBoxVideoAD()", Host.Log);
        // Only the video callback starts the loading screen.
        Send("MainMenu", "SandBoxVideoAD_CallBack");
        Assert.True(Shown("LoadingScreen"));
        Host.Run(4);
        Assert.Equal("GamePlay", Scene);
        Assert.True(GameManager.Instance.Sandbox);
        Assert.True(Shown("SandboxTeamsTrack"));
        // Sand is set to 1 to record that the video has been seen.
        Assert.Equal(1, PlayerPrefs.GetInt("Sand"));
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("SandboxMode", "2", 1, "GamePlay")]
    [InlineData("SandboxMode", "1", 0, "GamePlay")]
    [InlineData("EpicSelection", "2", 0, "PlayerSelection")]
    public void LoadingScreenAndItsBarLeadToTheScene(string button, string num, int sand, string scene)
    {
        Stage.Fresh();
        GSF_SplashScreen.Num = num;
        PlayerPrefs.SetInt("Sand", sand);
        ToMenu();
        Press(button);
        Image bar = Stage.Find<Image>("FillBar");
        Assert.False(Shown("SandBoxGift"));
        Assert.True(Shown("LoadingScreen"));
        Assert.Contains("Ads: show interstitial sequence 2 at \"Loading Screen\"", Host.Log);
        Host.Run(2.9f);
        List<float> fills = new List<float>();
        // Samples the bar for up to 20 frames while the menu is still active. Distinct keeps
        // first-seen order, so the fill must rise 0, 0.3, 0.6 before the scene changes.
        for (int i = 0; i < 20 && Scene == "MainMenu"; i++) { fills.Add(bar.fillAmount); Host.Step(); }
        Assert.Equal(new[] { 0f, 0.3f, 0.6f }, fills.Distinct());
        Assert.Equal(scene, Scene);
        Assert.Equal(scene == "GamePlay", GameManager.Instance.Sandbox);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PlayBtnOpensTheBattlefieldInStoryMode()
    {
        Menu();
        // Sandbox is left true beforehand, so PlayBtn must reset it to story mode itself.
        GameManager.Instance.Sandbox = true; // as after a sandbox battle
        Press("PlayBtn");
        Assert.Equal("GamePlay", Scene);
        Assert.False(GameManager.Instance.Sandbox);
        Assert.False(Shown("SandboxTeamsTrack"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BackKeyShowsTheExitDialogueWhichClosesOrQuitsThroughTheActivity()
    {
        Menu();
        Assert.False(Shown("ExitDialogue"));
        Key(KeyCode.Escape);
        Assert.True(Shown("ExitDialogue"));
        Press("ExitNo");
        Assert.False(Shown("ExitDialogue"));
        Key(KeyCode.Escape);
        // ExitGame quits through the activity, not through Application.Quit.
        Press("ExitGame");
        Assert.Contains(Activity + "U3DToAndroidExit()", Host.Log);
    }

    [Theory]
    [InlineData("RemoveAds", "Billing: product 0 not paid, purchase not made")]
    [InlineData("RestorePurchases", "Billing: nothing to restore")]
    [InlineData("ShowRateUs", "NPBinding: asked the store for a review now")]
    [InlineData("RemoveBanner", "Ads: hide banner")]
    [InlineData("Exit", "[Application] Quit")]
    public void ServiceButtonsReachTheirServiceAndGrantNothing(string button, string line)
    {
        Stage.Fresh();
        PlayerPrefs.SetInt("fenshu", 30);
        ToMenu();
        Press(button);
        Assert.Contains(line, Host.Log);
        Assert.DoesNotContain("Billing: product 0 paid", Host.Log);
        Assert.Equal("30", Stage.Text("Gems"));
        Assert.Equal(30, PlayerPrefs.GetInt("fenshu"));
    }
}
