/*
 * Registers the game's scenes with Host and supplies the small builders that every scene uses for
 * objects, UI parts and placeholder art. On its first call only, guarded by assetsMade, Register
 * has Host build the prefabs through MakeAssets. Each call then registers the splash, menu and
 * gameplay scenes, plus two builders that create nothing. The art table caches sprites, materials
 * and clips by kind and name, so repeated requests return one shared asset. MainMenu builds the
 * menu UI and finishes with MainMenuBattle, which sets up two pairs of units from the roster
 * prefabs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs as the editor would hold them: objects, inspector values and button
/// bindings. Art is a blank placeholder. Tests build their scenes with the same code.
/// </summary>
public static partial class GameScenes
{
    /// <summary>
    /// GamePlay reads this when it builds the spawner, so a value must be set before the gameplay
    /// scene is built to take effect there.
    /// </summary>
    public static NPCSpawner.PlacingType Placing = NPCSpawner.PlacingType.PerCell;
    static bool assetsMade;

    public static void Register()
    {
        // Scene builders read the prefab fields that MakeAssets fills, so it has to have run
        // before any scene is built. Later calls skip it.
        if (!assetsMade)
        {
            Host.Build(MakeAssets);
            assetsMade = true;
        }
        Host.RegisterScene("SplashScreen", SplashScreen);
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("GamePlay", GamePlay);
        // These two scenes are registered with builders that create nothing.
        Host.RegisterScene("LevelSelection", delegate { });
        Host.RegisterScene("PlayerSelection", delegate { });
    }

    // Building blocks -------------------------------------------------------------------------
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        // SetParent with false keeps the local values, so a position set later is measured from
        // the parent.
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        // Components can still be added to an object made inactive here; their Awake waits until
        // the object is activated.
        go.SetActive(active);
        return go;
    }

    static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        // The position given is local, so for a root object it equals the world position.
        GameObject go = Obj(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        Text t = Obj(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A null onClick leaves the button without a listener. Callers can still add their own
    /// afterwards, as the In and Out buttons do.
    /// </summary>
    static Button Press(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>();
        return go;
    }

    static CanvasGroup Group(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// Keys carry a kind prefix such as Sprite/ or Material/, so one name can serve both kinds, as
    /// Swordsman does for its icon and its material.
    /// </summary>
    static readonly Dictionary<string, Object> art = new Dictionary<string, Object>();

    public static Sprite Picture(string name)
    {
        Object o;
        // On the first request a sprite is made from a 4 by 4 texture with its pivot at the
        // bottom-left corner; later requests return the cached one. The cast holds because only
        // this method writes Sprite/ keys.
        if (!art.TryGetValue("Sprite/" + name, out o)) art["Sprite/" + name] = o = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), Vector2.zero);
        o.name = name;
        return (Sprite)o;
    }

    static Material Paint(string name)
    {
        Object o;
        // Every material uses the Standard shader; only the name differs.
        if (!art.TryGetValue("Material/" + name, out o)) art["Material/" + name] = o = new Material(Shader.Find("Standard")) { name = name };
        return (Material)o;
    }

    static AudioClip Sound(string name, float seconds = 1f)
    {
        Object o;
        // Clips are mono at 44100 samples per second: Sound(name) gives 44100 samples and a
        // Speaker track gives 88200. The first call fixes a clip's length, so a later call with
        // another length gets the cached clip.
        if (!art.TryGetValue("Clip/" + name, out o)) art["Clip/" + name] = o = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        return (AudioClip)o;
    }

    static MeshRenderer Mesh(GameObject go, string material)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = Paint(material);
        return r;
    }

    static AudioSource Speaker(GameObject go, string clip, bool playOnAwake, bool loop = false)
    {
        AudioSource s = go.AddComponent<AudioSource>();
        // A null clip name leaves the source empty; any other name gets a 2-second clip, unless
        // that name was already cached with another length.
        s.clip = clip == null ? null : Sound(clip, 2f);
        s.playOnAwake = playOnAwake;
        s.loop = loop;
        return s;
    }

    // Splash screen ---------------------------------------------------------------------------
    static void SplashScreen()
    {
        Obj("SplashScreen", null).AddComponent<GSF_SplashScreen>();
        Obj("Admanager", null).AddComponent<Admanager>();
        Transform canvas = Obj("Canvas", null).transform;
        Panel("Logo", canvas);
        Label("LoadingText", canvas, "Loading...");
    }

    // Main menu ------------------------------------------------------------------------------
    static void MainMenu()
    {
        Obj("Admanager", null).AddComponent<Admanager>();
        CoinManager coins = Obj("CoinManager", null).AddComponent<CoinManager>();
        GSF_MainMenu menu = Obj("MainMenu", null).AddComponent<GSF_MainMenu>();
        Transform canvas = Obj("Canvas", null).transform;

        menu.NextScene = Scenes.GamePlay;
        menu.MusicOn = Picture("MusicOn");
        menu.MusicOff = Picture("MusicOff");
        menu.SequenceID = 1;
        menu.LoadingSequence = true;
        menu.LoadingSequenceID = 2;

        Transform buttons = Obj("MenuButtons", canvas).transform;
        // Each button's listener is the menu method of the same name; only Music is also kept, in
        // menu.MusicBtn.
        menu.MusicBtn = Press("Music", buttons, menu.MusicClick);
        Press("PlayBtn", buttons, menu.PlayBtn);
        Press("SandboxMode", buttons, menu.SandboxMode);
        Press("EpicSelection", buttons, menu.EpicSelection);
        Press("Guankashipin", buttons, menu.Guankashipin);
        Press("RemoveAds", buttons, menu.RemoveAds);
        Press("RestorePurchases", buttons, menu.RestorePurchases);
        Press("ShowRateUs", buttons, menu.ShowRateUs);
        Press("ResetSaveData", buttons, menu.ResetSaveData);
        Press("MoreFunBtn", buttons, menu.MoreFunBtn);
        Press("ShowBanner", buttons, menu.ShowBanner);
        Press("RemoveBanner", buttons, menu.RemoveBanner);
        Press("Exit", buttons, menu.Exit);

        menu.Gems = Label("Gems", canvas, "0");

        menu.HelpScreen = Panel("HelpScreen", canvas);
        Label("HelpText", menu.HelpScreen.transform, "Place your army on the grid and press Start Battle.");
        // The panel is copied into a local so the two delegates below open and close this same
        // panel.
        GameObject help = menu.HelpScreen;
        Press("Help", buttons, delegate { help.SetActive(true); });
        Press("CloseHelp", help.transform, delegate { help.SetActive(false); });

        menu.ExitDialogue = Panel("ExitDialogue", canvas);
        GameObject exit = menu.ExitDialogue;
        Label("ExitText", exit.transform, "Quit the game?");
        Press("ExitGame", exit.transform, menu.ExitGame);
        Press("ExitNo", exit.transform, delegate { exit.SetActive(false); });

        menu.LoadingScreen = Panel("LoadingScreen", canvas, false);
        GameObject bar = Obj("FillBar", menu.LoadingScreen.transform);
        menu.FillBar = bar.AddComponent<Image>();
        // A filled Image at fillAmount 0 starts empty.
        menu.FillBar.type = Image.Type.Filled;
        menu.FillBar.fillAmount = 0;

        // The new-player gift, whose close button shows after three seconds.
        menu.BG = Panel("BG", canvas);
        Label("GiftText", menu.BG.transform, "New player gift: 100 gems");
        Press("Onclicklingqu", menu.BG.transform, menu.Onclicklingqu);
        // guanbi starts inactive, so the gift panel opens with only the Onclicklingqu button
        // showing.
        menu.guanbi = Press("guanbi", menu.BG.transform, menu.Onclickguanbi, false).gameObject;

        // The day gift: the toggle sits on the first child of the first child, where VideoClick reads it.
        DayGiftView day = Panel("DayVideoAD", canvas, false).AddComponent<DayGiftView>();
        menu.DayVideoAD = day.gameObject;
        // GiftToggle runs before the click button is added, so its holder becomes the panel's
        // first child.
        GiftToggle(day.transform, "DayToggle");
        Press("DayVideoClick", day.transform, day.VideoClick);

        UpdateGiftView update = Panel("UpdateGift", canvas).AddComponent<UpdateGiftView>();
        // This follows the day gift's order: the toggle's holder is added before the button.
        GiftToggle(update.transform, "UpdateToggle");
        Press("UpdateVideoClick", update.transform, update.VideoClick);

        SandBoxGiftView sandGift = Panel("SandBoxGift", canvas, false).AddComponent<SandBoxGiftView>();
        menu.SandBoxGift = sandGift.gameObject;
        Label("SandBoxGiftText", sandGift.transform, "Watch a video to open the sandbox");
        Press("SandBoxVideoClick", sandGift.transform, sandGift.VideoClick);

        GiftPanelWhiteView white = Panel("GiftPanelWhite", canvas, false).AddComponent<GiftPanelWhiteView>();
        Label("WhiteText", white.transform, "Buy the gem pack?");
        Press("YesBtn", white.transform, white.YesBtnClick);
        Press("NoBtn", white.transform, white.NoBtnClick);
        // GiftBtn sits with the menu buttons but opens the white gift panel, which starts
        // inactive.
        Press("GiftBtn", buttons, white.ShowPanel);

        MainMenuBattle();
    }

    /// The background battle: two pairs that fight without harm, their targets set in the scene.
    static void MainMenuBattle()
    {
        // Index i of a pairs with index i of b. The swordsmen stand 2.4 units apart at z = ±1.2,
        // and the archers 16 apart at z = ±8.
        NPCBehaviour[] a = { MenuUnit("Swordsman", 0, NPCTeams.TeamA, new Vector3(-3, 1, -1.2f)), MenuUnit("Archer", 1, NPCTeams.TeamA, new Vector3(3, 1, -8)) };
        NPCBehaviour[] b = { MenuUnit("Swordsman", 0, NPCTeams.TeamB, new Vector3(-3, 1, 1.2f)), MenuUnit("Archer", 1, NPCTeams.TeamB, new Vector3(3, 1, 8)) };
        for (int i = 0; i < a.Length; i++)
        {
            // Targets are set in both directions, so each unit of a pair holds the other as its
            // target.
            a[i].TargetAI_B = b[i];
            a[i].TargetAI_T = b[i].transform;
            b[i].TargetAI_B = a[i];
            b[i].TargetAI_T = a[i].transform;
        }
        Ground();
        NPCManager manager = Obj("NPCManager", null).AddComponent<NPCManager>();
        // Unlike the gameplay manager, this one gets no grids, cameras or UI; only these four
        // fields are set.
        manager.forMainMenu = true;
        manager.offsetPoint = offsetPoint;
        manager.Center = Obj("Center", null).transform;
        manager.MeleeClips = new[] { Sound("Clash1") };
    }

    static NPCBehaviour MenuUnit(string name, int character, NPCTeams team, Vector3 position)
    {
        // Throws KeyNotFoundException if MakeAssets has not stored this name in prefabs.
        GameObject unit = Object.Instantiate(prefabs[name], position, Quaternion.identity);
        // Appending the team enum gives names such as SwordsmanTeamA.
        unit.name = name + team;
        NPCBehaviour behaviour = unit.GetComponent<NPCBehaviour>();
        behaviour.IsForMainMenu = true;
        behaviour.Team = team;
        AttributesSetter setter = unit.GetComponent<AttributesSetter>();
        // Stats come from upgrade 0 of the given character id; its Speed is copied into
        // MoveTorque.
        CharacterAttributes meta = GameMeta.GetCharacterMeta(character, 0).CharacterAttributes;
        setter.att.Health = meta.Health;
        setter.att.AttackRange = meta.AttackRange;
        setter.att.AttackDelay = meta.AttackDelay;
        setter.att.MoveTorque = meta.Speed;
        setter.characterID = character;
        setter.Team = team;
        return behaviour;
    }

    /// <summary>
    /// The holder is added to the panel first and the toggle first to the holder. The toggle is
    /// therefore child 0 of child 0 only if the caller adds nothing to the panel before this call.
    /// </summary>
    static void GiftToggle(Transform panel, string name)
    {
        Transform holder = Obj(name + "Holder", panel).transform;
        Toggle toggle = Obj(name, holder).AddComponent<Toggle>();
        toggle.isOn = true;
        Label(name + "Label", holder, "Watch a video for more");
    }
}
