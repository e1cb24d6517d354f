/*
 * Builds the battle scene from code: light, ground, two team grids, the overhead and action
 * cameras, a canvas with placement, battle and result panels, and the enemy levels. Each object is
 * made with the shared helpers Obj, Label, Press, Panel and Group. It is then stored in fields of
 * NPCManager, NPCSpawner, ButtonsInstantiateManager, LevelManager and the camera components, which
 * is how those scripts get their references. GamePlay reads the static cell, offsetPoint and
 * unitButton prefabs, so MakeAssets has to have filled them first. Ground's top face lies at y =
 * 0, and each grid's thin box sits on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battlefield scene and the prefabs it uses: the roster's units, cells, projectiles and effects.
/// Team A's grid lies at negative z and team B's at positive z, seen from a camera above.
/// </summary>
public static partial class GameScenes
{
    /// <summary>
    /// These numbers are used both as object layers and as bit positions in spawner.Mask below;
    /// cell layer 8 becomes the bit 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int TeamACellLayer = 8, TeamBCellLayer = 9, TeamALayer = 10, TeamBLayer = 11, GroundLayer = 12;
    /// <summary>
    /// Prefabs made by MakeAssets and shared by every scene build; as static reference fields they
    /// stay null until it has run.
    /// </summary>
    static GameObject cell, offsetPoint, unitButton, heal, blood, explosion;
    /// <summary>
    /// Roster unit prefabs by name, filled by Unit and read by MenuUnit; a name missing here makes
    /// the indexer throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public static void GamePlay()
    {
        Obj("Directional Light", null).AddComponent<Light>();
        Ground();

        // All the managers are created before any wiring, so later steps can hand their fields to
        // each other, as when the spawner and the manager both get the same info panel.
        NPCManager manager = Obj("NPCManager", null).AddComponent<NPCManager>();
        NPCSpawner spawner = Obj("NPCSpawner", null).AddComponent<NPCSpawner>();
        ButtonsInstantiateManager buttons = Obj("ButtonsInstantiateManager", null).AddComponent<ButtonsInstantiateManager>();
        buttons.gameObject.AddComponent<ClassContainer>();
        LevelManager levels = Obj("LevelManager", null).AddComponent<LevelManager>();

        manager.PoolManager = Obj("Projectiles", null).transform;
        manager.offsetPoint = offsetPoint;
        manager.Center = Obj("Center", null, new Vector3(0, 0, 0)).transform;
        manager.MeleeClips = new[] { Sound("Clash1"), Sound("Clash2") };
        // Source gets no clip and does not play on awake; both music sources loop, but only the
        // calm one starts by itself.
        manager.Source = Speaker(manager.gameObject, null, false);
        manager.NormalGameplay = Speaker(Obj("NormalGameplay", manager.transform), "Calm", true, true);
        manager.FightGameplay = Speaker(Obj("FightGameplay", manager.transform), "Fight", false, true);

        // The grids: their cells copy the parent's tag and layer; the parent's box is the plane.
        manager.Rows = 6;
        manager.Columns = 6;
        // Six rows and columns at a spacing of 2 take 12 units, which is the width of each grid's
        // box below and six times a cell's 2-unit collider.
        manager.CellOffset = 2;
        manager.CellOffsetZ = 2;
        manager.Cell = cell;
        manager.TeamAM1 = Paint("GridLight");
        manager.TeamAM2 = Paint("GridDark");
        // ParentA and GridA refer to one object, as do ParentB and GridB. GridA at z = -16 has a
        // box covering world z -17 to -5, and GridB at z = 6 covers 5 to 17, leaving a gap from -5
        // to 5 around the center.
        manager.ParentA = manager.GridA = Grid("GridA", "TeamA", TeamACellLayer, -16);
        manager.ParentB = manager.GridB = Grid("GridB", "TeamB", TeamBCellLayer, 6);

        // Cameras: placement and battle camera on one object, the action camera apart.
        GameObject cam = Obj("Main Camera", null, new Vector3(0, 30, 0));
        cam.tag = "MainCamera";
        // Euler(90, 0, 0) turns the camera's forward axis straight down, so from y = 30 it views
        // the x-z plane with +z at the top of the screen.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.AddComponent<Camera>().orthographicSize = 20;
        cam.AddComponent<AudioListener>();
        manager.Cam = cam.AddComponent<PlacementCamera>();
        manager.CamMove = cam.AddComponent<CameraMovement>();
        // CamMove starts disabled while PlacementCamera, on the same object, stays enabled.
        manager.CamMove.enabled = false;
        // The action camera's parent starts inactive. Both cameras carry the MainCamera tag, but
        // only the overhead one is active when the scene opens.
        manager.camm = Obj("ActionCam", null, false);
        // The local offset (0, 4, -6) keeps this camera 4 above and 6 behind wherever camm is
        // placed.
        GameObject actionCam = Obj("ActionCamera", manager.camm.transform, new Vector3(0, 4, -6));
        actionCam.tag = "MainCamera";
        actionCam.AddComponent<Camera>();
        ActionCamera action = actionCam.AddComponent<ActionCamera>();
        action.MainCameraObj = cam;
        action.ActionObj = manager.camm;

        // UI.
        Transform canvas = Obj("Canvas", null).transform;
        ActiveDeactiveBattleStarted panels = canvas.gameObject.AddComponent<ActiveDeactiveBattleStarted>();
        manager.Reference = panels;
        panels.BattlePanel = Group("PlacementPanel", canvas);
        panels.OtherPanel = Group("BattlePanel", canvas);
        // PlacementCamera gets the same CanvasGroup as panels.BattlePanel, while the action camera
        // holds panels.OtherPanel and the top bar.
        manager.Cam.Group = panels.BattlePanel;
        action.PlayerControls = panels.OtherPanel;
        action.PlayerControls1 = Group("TopBar", canvas);
        Transform place = panels.BattlePanel.transform, battle = panels.OtherPanel.transform, top = action.PlayerControls1.transform;

        Press("StartBattle", place, manager.StartBattle);
        // The spawner keeps the toggle button's Image and the two sprites Place and Remove, which
        // come from the art cache by name.
        spawner.AddRemoveButton = Press("ToggleAdd", place, spawner.ToggleAdd).GetComponent<Image>();
        spawner.Place = Picture("Place");
        spawner.Remove = Picture("Remove");
        Press("ToggleUI", place, spawner.ToggleUI);
        manager.CurrentTeamA = Label("CurrentTeamA", battle, "0");
        manager.CurrentTeamB = Label("CurrentTeamB", battle, "0");
        manager.Pause = Panel("Pause", battle, false);
        manager.HudSystem = Obj("HudSystem", canvas);
        manager.Play = Obj("Play", canvas);
        manager.Qabar = Obj("Qabar", canvas);

        spawner.TeamA_Price = Label("TeamAPrice", top, "0");
        spawner.TeamA_Members = Label("TeamAMembers", top, "0/0");
        // The sandbox track starts inactive. Team B's price and member labels sit under it, so
        // they are hidden along with it.
        spawner.SandboxModeTeamsTrack = Obj("SandboxTeamsTrack", top, false);
        spawner.SandboxModeTeamA = Obj("SandboxTeamA", spawner.SandboxModeTeamsTrack.transform);
        spawner.TeamB_Price = Label("TeamBPrice", spawner.SandboxModeTeamsTrack.transform, "0");
        spawner.TeamB_Members = Label("TeamBMembers", spawner.SandboxModeTeamsTrack.transform, "0/0");
        spawner.InstructionForSandBox = Label("InstructionForSandBox", top, "");
        spawner.FullPanel = Obj("FullPanel", top);

        // The info panel slides out while units are placed; its popup tells of a refusal.
        PopUpInfo info = Obj("Info", canvas).AddComponent<PopUpInfo>();
        info.Panel = Panel("InfoPanel", info.transform).transform;
        Label("InfoText", info.Panel, "Choose a unit, then press the grid to place it.");
        // OutPosition is a local position 400 units below the Info object.
        info.OutPosition = new Vector3(0, -400, 0);
        info.PopUp = Panel("PopUp", info.transform, false);
        Label("PopUpText", info.PopUp.transform, "Not allowed: both teams need units, and the limit is reached");
        // The manager and the spawner share one PopUpInfo instance.
        manager.info = spawner.Info = info;

        // The specification panel starts hidden. The spawner gets its GameObject and the buttons
        // manager gets its component, so both reach the same six labels.
        ShowSpecificationOfArmyMan spec = Panel("Specification", place, false).AddComponent<ShowSpecificationOfArmyMan>();
        spec.CharacterName = Label("SpecName", spec.transform, "");
        spec.Health = Label("SpecHealth", spec.transform, "");
        spec.Damage = Label("SpecDamage", spec.transform, "");
        spec.AttackRange = Label("SpecRange", spec.transform, "");
        spec.Speed = Label("SpecSpeed", spec.transform, "");
        spec.Price = Label("SpecPrice", spec.transform, "");
        spawner.Specification = spec.gameObject;
        buttons.specification = spec;
        buttons.Locked = Panel("Locked", place, false);
        Label("LockedText", buttons.Locked.transform, "Epic units are locked");
        GameObject closeLock = buttons.Locked;
        // The delegate captures the local closeLock, so the close button hides the panel it sits
        // on.
        Press("CloseLocked", closeLock.transform, delegate { closeLock.SetActive(false); });

        // In and Out swap with each other and move the info panel.
        spawner.InButton = Press("InButton", place, manager.MoveOut).gameObject;
        spawner.OutButton = Press("OutButton", place, manager.MoveIn, false).gameObject;
        ActiveDeactiveObjects inSwap = spawner.InButton.AddComponent<ActiveDeactiveObjects>();
        ActiveDeactiveObjects outSwap = spawner.OutButton.AddComponent<ActiveDeactiveObjects>();
        // These values are copied into locals so the delegates keep these two objects instead of
        // reading the spawner's fields at click time.
        GameObject inButton = spawner.InButton, outButton = spawner.OutButton;
        inButton.GetComponent<Button>().onClick.AddListener(delegate { inSwap.ShowPanel(outButton); });
        outButton.GetComponent<Button>().onClick.AddListener(delegate { outSwap.ShowPanel(inButton); });

        // One panel of unit buttons per kind; index holds each button's save slot.
        List<InstantiateButtons> unitPanels = new List<InstantiateButtons>();
        // Every number after the type goes into the params array. The Heavy panel's index list is
        // therefore {4, 8, 9}, and the Epic panel's is {0}, the same slot the Melee panel uses.
        unitPanels.Add(UnitPanel("MeleePanel", place, CharacterTypes.Melee, 0));
        unitPanels.Add(UnitPanel("RangedPanel", place, CharacterTypes.Ranged, 1));
        unitPanels.Add(UnitPanel("CavalryPanel", place, CharacterTypes.Cavalry, 2));
        unitPanels.Add(UnitPanel("HealerPanel", place, CharacterTypes.Healer, 3));
        unitPanels.Add(UnitPanel("HeavyPanel", place, CharacterTypes.Heavy, 4, 8, 9));
        unitPanels.Add(UnitPanel("SpecialPanel", place, CharacterTypes.Special, 5, 6, 7));
        unitPanels.Add(UnitPanel("EpicPanel", place, CharacterTypes.Epic, 0));
        // ToArray fixes the panel order as Melee, Ranged, Cavalry, Healer, Heavy, Special, Epic.
        buttons.AllPanels = unitPanels.ToArray();

        // Results.
        manager.BattleCompleted = Panel("BattleCompleted", canvas, false);
        Transform won = manager.BattleCompleted.transform;
        manager.CompleteGameTotalTeamA = Label("CompleteTotalA", won, "");
        manager.CompleteGameKilledTeamA = Label("CompleteKilledA", won, "");
        manager.CompleteGameDeadTeamA = Label("CompleteDeadA", won, "");
        manager.CompleteGameTotalTeamB = Label("CompleteTotalB", won, "");
        manager.CompleteGameKilledTeamB = Label("CompleteKilledB", won, "");
        manager.CompleteGameDeadTeamB = Label("CompleteDeadB", won, "");
        manager.SandBoxWinText = Label("SandBoxWinText", won, "");
        DoubleGiftView doubleGift = Panel("DoubleGift", won).AddComponent<DoubleGiftView>();
        Press("DoubleVideoClick", doubleGift.transform, doubleGift.VideoClick);
        LevelGiftView levelGift = Panel("LevelGift", won).AddComponent<LevelGiftView>();
        Press("LevelVideoClick", levelGift.transform, levelGift.VideoClick);
        manager.BattleLoose = Panel("BattleLoose", canvas, false);
        Transform lost = manager.BattleLoose.transform;
        manager.FailGameTotalTeamA = Label("FailTotalA", lost, "");
        manager.FailGameKilledTeamA = Label("FailKilledA", lost, "");
        manager.FailGameDeadTeamA = Label("FailDeadA", lost, "");
        manager.FailGameTotalTeamB = Label("FailTotalB", lost, "");
        manager.FailGameKilledTeamB = Label("FailKilledB", lost, "");
        manager.FailGameDeadTeamB = Label("FailDeadB", lost, "");

        // Spawner and levels.
        spawner.Placing = Placing;
        spawner.TeamAObjects = Obj("TeamAUnits", null).transform;
        // Team B's units face -z; their parent turns with them, so a retreat point set ahead in it lies ahead of them.
        spawner.TeamBObjects = levels.TeamBObjects = Obj("TeamBUnits", null).transform;
        spawner.TeamBObjects.rotation = Quaternion.Euler(0, 180, 0);
        spawner.sandboxNumberTeamA = 10;
        spawner.sandboxNumberTeamB = 10;
        spawner.MeleeCapAmount = 2;
        spawner.offset = new Vector3(0, 1, 0);
        // With PerCell the mask holds only the cell layers, (1 << 8) | (1 << 9) = 768; any other
        // placing type adds unit layers 10 and 11, for 768 + 1024 + 2048 = 3840.
        spawner.Mask = Placing == NPCSpawner.PlacingType.PerCell
            ? (1 << TeamACellLayer) | (1 << TeamBCellLayer)
            : (1 << TeamACellLayer) | (1 << TeamBCellLayer) | (1 << TeamALayer) | (1 << TeamBLayer);
        // LevelCash, LevelSpawnNumber and Levels each hold two entries; entry 1 of these is 500
        // cash, 8 spawns and the five-unit level.
        spawner.LevelCash = new[] { 300, 500 };
        spawner.LevelSpawnNumber = new[] { 5, 8 };
        // Enemy takes character, upgrade, x and z. The first level places two character-0 units at
        // x = -2 and 2 with z = 10, and one character-1 unit at x = 0 with z = 14.
        levels.Levels = new[]
        {
            Level(Enemy(0, 0, -2, 10), Enemy(0, 0, 2, 10), Enemy(1, 0, 0, 14)),
            Level(Enemy(0, 1, -2, 10), Enemy(0, 1, 2, 10), Enemy(2, 0, 0, 8), Enemy(1, 0, -2, 14), Enemy(1, 1, 2, 14))
        };
    }

    static void Ground()
    {
        // A center at y = -0.5 and a height of 1 put the top face at y = 0, under both grids; the
        // 400-unit square reaches well past them.
        GameObject ground = Obj("Ground", null, new Vector3(0, -0.5f, 0));
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
    }

    /// <summary>
    /// The object sits at x = -5 and its 12-wide box is centered at local (5, 0.05, 5). The box
    /// therefore spans world x -6 to 6 and local z -1 to 11, and lies from y = 0 to 0.1.
    /// </summary>
    static GameObject Grid(string name, string tag, int layer, float z)
    {
        GameObject grid = Obj(name, null, new Vector3(-5, 0, z));
        grid.tag = tag;
        grid.layer = layer;
        BoxCollider plane = grid.AddComponent<BoxCollider>();
        plane.center = new Vector3(5, 0.05f, 5);
        plane.size = new Vector3(12, 0.1f, 12);
        return grid;
    }

    /// <summary>
    /// The slots array is copied into a new list, so changing one leaves the other as it was. Every
    /// panel shares the unitButton prefab.
    /// </summary>
    static InstantiateButtons UnitPanel(string name, Transform parent, CharacterTypes type, params int[] slots)
    {
        InstantiateButtons panel = Obj(name, parent).AddComponent<InstantiateButtons>();
        panel.type = type;
        panel.index = new List<int>(slots);
        panel.ButtonPrefab = unitButton;
        return panel;
    }

    static LevelManager.Level Level(params LevelManager.LevelUnit[] units) { return new LevelManager.Level { Units = units }; }
    /// <summary>
    /// Every enemy stands at y = 1, the same height as the spawner's offset.
    /// </summary>
    static LevelManager.LevelUnit Enemy(int character, int upgrade, float x, float z)
    {
        return new LevelManager.LevelUnit { CharacterId = character, UpgradeId = upgrade, Position = new Vector3(x, 1, z) };
    }
}
