/*
 * Tests for the battlefield scene that drive it as a player would. Each test resets the stage,
 * picks sandbox or story mode and a placing type, and opens "GamePlay". It then presses unit
 * buttons and sends mouse input at world x and z positions over the two grids. Results are checked
 * through the units parented under TeamAUnits and TeamBUnits, the NPCManager team lists, the label
 * texts and the host's exception list and log. GameManager.Instance, NPCManager.Instance and
 * SaveData.Instance carry the state shared between setup, input and assertions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattlefieldTests
{
    /// <summary>
    /// The placing types are held as constants so that InlineData attributes, which accept only
    /// constant arguments, can name them briefly.
    /// </summary>
    const NPCSpawner.PlacingType PerCell = NPCSpawner.PlacingType.PerCell, OnePlane = NPCSpawner.PlacingType.OnePlane;


    /// <summary>
    /// The order is reset, then mode, then scene. Sandbox is written after Stage.Fresh and before
    /// Stage.Open, so the scene starts in the chosen mode.
    /// </summary>
    static void Open(bool sandbox, NPCSpawner.PlacingType placing = PerCell)
    {
        Stage.Fresh(placing);
        GameManager.Instance.Sandbox = sandbox;
        Stage.Open("GamePlay");
    }

    /// <summary>
    /// Single throws unless exactly one spawned button has a sprite named after the unit. The null
    /// check skips buttons whose Image has no sprite, since reading their name would throw.
    /// </summary>
    static GameObject UnitButton(string unit)
    {
        return Host.Objects().Single(go => go.name == "UnitButton(Clone)" && go.GetComponent<Image>().sprite != null && go.GetComponent<Image>().sprite.name == unit);
    }

    /// <summary>
    /// PressPicture returns false when no unit picture could be pressed, and the assertion then
    /// fails with that reason. The single Step gives the press one frame to take effect before the
    /// next input.
    /// </summary>
    static void Select(string unit)
    {
        Assert.True(Commands.PressPicture(unit));
        Host.Step();
    }

    /// <summary>
    /// down is true for a press, null for a held move and false for a release, as Drag uses it.
    /// </summary>
    static void Mouse(float x, float z, bool? down) { Commands.Mouse(x, z, down); }

    /// <summary>
    /// A click is a one-point drag: a press and then a release at the same spot.
    /// </summary>
    static void Click(float x, float z) { Drag(x, z); }

    /// <summary>
    /// p holds flat x, z pairs and needs at least one pair, or the release line indexes out of
    /// range. For example, Drag(-5, -16, -3, -16) sends a press at (-5, -16), a held move at (-3,
    /// -16) and a release at (-3, -16).
    /// </summary>
    static void Drag(params float[] p)
    {
        for (int i = 0; i + 1 < p.Length; i += 2) Mouse(p[i], p[i + 1], i == 0 ? true : (bool?)null);
        Mouse(p[p.Length - 2], p[p.Length - 1], false);
    }

    /// <summary>
    /// Lists the direct children in sibling order, including inactive ones.
    /// </summary>
    static List<GameObject> Cells(GameObject grid)
    {
        List<GameObject> cells = new List<GameObject>();
        for (int i = 0; i < grid.transform.childCount; i++) cells.Add(grid.transform.GetChild(i).gameObject);
        return cells;
    }

    /// <summary>
    /// The Where uses Unity's bool conversion to drop children that are destroyed but still
    /// attached. Without it, a removal would still be counted within the same frame. A parent name
    /// that Host.Find cannot resolve makes Cells throw.
    /// </summary>
    static List<GameObject> Units(string parent)
    {
        return Cells(Host.Find(parent)).Where(go => go).ToList();
    }

    /// <summary>
    /// Read fresh on each use so that it follows the manager of the scene most recently opened.
    /// </summary>
    static NPCManager Manager { get { return NPCManager.Instance; } }

    [Fact]
    public void StoryBattlefieldShowsGridAEnemyTeamAndLevelBudget()
    {
        // Story level one starts with a 300 budget, a five-unit cap, no team A units and GridB
        // hidden.
        Open(false);
        Assert.True(Manager.GridA.activeInHierarchy);
        Assert.False(Manager.GridB.activeInHierarchy);
        Assert.Equal(3, Units("TeamBUnits").Count);
        Assert.Equal("300", Stage.Text("TeamAPrice"));
        Assert.Equal("0/5", Stage.Text("TeamAMembers"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StoryBattlefieldIsSetUpWithoutASecondGrid()
    {
        // Fresh without arguments uses its default placing type.
        Stage.Fresh();
        // The scene builder is wrapped so the normal GamePlay setup runs first and GridB is then
        // nulled. The story setup must then finish without a second grid.
        Host.RegisterScene("GamePlay", delegate
        {
            GameScenes.GamePlay();
            Host.Objects().Single(go => go.name == "NPCManager").GetComponent<NPCManager>().GridB = null;
        });
        Stage.Open("GamePlay");
        Assert.Equal(3, Units("TeamBUnits").Count);
        Assert.Equal("300", Stage.Text("TeamAPrice"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void UnitButtonSelectsItsUnitAndShowsItsSpecification()
    {
        Open(true);
        Select("Archer");
        Assert.Equal("Archer", GameManager.Instance.Prefab_to_Instantiate.name);
        Assert.Equal("Archer", Stage.Text("SpecName"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PressingAGridCellPlacesThenRemovesAUnit()
    {
        Open(false);
        Select("Swordsman");
        // (-5, -16) is the corner cell of GridA. A Swordsman costs 50, so the budget goes from 300
        // to 250 and back again on removal.
        Click(-5, -16);
        Assert.Single(Units("TeamAUnits"));
        Assert.Equal("250", Stage.Text("TeamAPrice"));
        Assert.Equal("1/5", Stage.Text("TeamAMembers"));
        // Placing a unit hides the Specification panel and shows OutButton.
        Assert.Null(Host.Find("Specification"));
        Assert.NotNull(Host.Find("OutButton"));
        Click(-5, -16);
        Assert.Empty(Units("TeamAUnits"));
        Assert.Equal("300", Stage.Text("TeamAPrice"));
        Assert.Equal("0/5", Stage.Text("TeamAMembers"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BothGridsAreSixBySixCheckerboardsAtTheirTeamsEnds()
    {
        Open(true);
        foreach (var (grid, z0, tag) in new[] { (Manager.GridA, -16f, "TeamA"), (Manager.GridB, 6f, "TeamB") })
        {
            Assert.True(grid.activeInHierarchy);
            List<GameObject> cells = Cells(grid);
            Assert.Equal(36, cells.Count);
            foreach (GameObject cell in cells)
            {
                Vector3 p = cell.transform.position;
                // Cells sit at x = -5 + 2i and z = z0 + 2j. The cell at (1, -12) on GridA gives i
                // = 3 and j = 2, an odd sum, so it is GridLight. RoundToInt absorbs float error in
                // the positions.
                int i = Mathf.RoundToInt((p.x + 5) / 2), j = Mathf.RoundToInt((p.z - z0) / 2);
                Assert.InRange(i, 0, 5);
                Assert.InRange(j, 0, 5);
                Assert.Equal((i + j) % 2 == 1 ? "GridLight" : "GridDark", cell.GetComponent<MeshRenderer>().sharedMaterial.name);
                Assert.Equal(tag, cell.tag);
                Assert.Equal(grid.layer, cell.layer);
            }
            // 36 distinct positions over 36 in-range (i, j) pairs show that each slot of the 6 by
            // 6 board is used exactly once.
            Assert.Equal(36, cells.Select(c => c.transform.position).Distinct().Count());
        }
    }

    [Fact]
    public void StoryLevelOneSpawnsItsEnemyTeamSetUpAndJoinedToTeamB()
    {
        Open(false);
        Assert.Equal(3, Manager.TeamBCount);
        Assert.Empty(Manager.TeamA_NPC);
        // Each tuple holds the name, x, z, health and damage of one enemy in TeamB_NPC order.
        var expected = new[] { ("Swordsman", -2f, 10f, 250f, 20f), ("Swordsman", 2f, 10f, 250f, 20f), ("Archer", 0f, 14f, 175f, 15f) };
        for (int k = 0; k < 3; k++)
        {
            NPCBehaviour unit = Manager.TeamB_NPC[k].AI;
            Assert.Equal(expected[k].Item1, unit.name);
            Assert.Equal(expected[k].Item2, unit.transform.position.x, 2);
            Assert.Equal(expected[k].Item3, unit.transform.position.z, 2);
            Assert.Equal(expected[k].Item4, unit.Health);
            Assert.Equal(expected[k].Item5, unit.Damage);
            Assert.Equal(NPCTeams.TeamB, unit.Team);
            // Layer 11 is team B's, and layer 10 is team A's, as the placed-unit theory below
            // shows.
            Assert.Equal(11, unit.gameObject.layer);
            Assert.Equal("TeamBUnits", unit.transform.parent.name);
        }
    }

    /// <summary>
    /// Sandbox counts spending up from 0 with a cap of 10 on each side and shows team B's labels.
    /// Story shows team A's 300 budget with a cap of 5 and no team B labels.
    /// </summary>
    [Theory]
    [InlineData(true, "0", "0/10", true)]
    [InlineData(false, "300", "0/5", false)]
    public void TeamLabelsShowSandboxCountsOrTheLevelBudgetAndSize(bool sandbox, string price, string members, bool teamBShown)
    {
        Open(sandbox);
        Assert.Equal(price, Stage.Text("TeamAPrice"));
        Assert.Equal(members, Stage.Text("TeamAMembers"));
        Assert.Equal(teamBShown, Host.Find("TeamBPrice") != null);
        Assert.Equal(teamBShown, Host.Find("TeamBMembers") != null);
        if (sandbox)
        {
            Assert.Equal("0", Stage.Text("TeamBPrice"));
            Assert.Equal("0/10", Stage.Text("TeamBMembers"));
            Assert.Empty(Units("TeamBUnits"));
        }
    }

    [Fact]
    public void UnitButtonsAreFilledFromTheSaveDataAndTheRoster()
    {
        Stage.Fresh();
        // Slot 0 is switched to character 2 and slot 1 gets upgrade 1 before the scene opens, so
        // the buttons must be built from the save data.
        SaveData.Instance.CharacterIDs[0].CharacterID = 2;
        SaveData.Instance.CharacterIDs[1].UpgradeID = 1;
        GameManager.Instance.Sandbox = true;
        Stage.Open("GamePlay");
        List<ShowImageOnButtons> buttons = Host.Objects().Where(go => go.name == "UnitButton(Clone)").Select(go => go.GetComponent<ShowImageOnButtons>()).ToList();
        Assert.Equal(11, buttons.Count);
        foreach (ShowImageOnButtons b in buttons)
        {
            Assert.Equal(GameMeta.GetMetaList()[b.characterId].CharacterName, b.GetComponent<Image>().sprite.name);
            // Only the button for characterId 1 carries an upgrade, the one written to slot 1.
            Assert.Equal(b.characterId == 1 ? 1 : 0, b.UpgradeId);
        }
        // The melee panel holds one button, and it shows the character id 2 written to slot 0.
        Assert.Equal(2, Cells(Host.Find("MeleePanel")).Single().GetComponent<ShowImageOnButtons>().characterId);
        // Knight appears twice because slot 0 now holds character 2 as well.
        Assert.Equal(new[] { "Knight", "Archer", "Knight", "Healer", "Tank", "FireThrower", "Giant", "Plane", "Dragon", "Kamikaze", "Titan" },
            buttons.Select(b => b.GetComponent<Image>().sprite.name));
        // Archer's button is the upgraded one, so selecting it carries UpgradeId 1 and the
        // upgraded price and stats into the specification.
        Select("Archer");
        Assert.Equal(1, GameManager.Instance.UpgradeId);
        Assert.Equal(120, GameManager.Instance.PriceOfObjectToInstantiate);
        string[] spec = { "SpecName", "SpecHealth", "SpecDamage", "SpecRange", "SpecSpeed", "SpecPrice" };
        Assert.Equal(new[] { "Archer", "90", "20", "450", "3.5", "120" }, spec.Select(Stage.Text));
    }

    [Fact]
    public void EpicButtonShowsLockedAndSelectsNothing()
    {
        Open(true);
        Assert.Null(Host.Find("Locked"));
        // Titan is locked, so pressing it opens the Locked panel, selects no prefab and leaves a
        // later click with nothing to place.
        Select("Titan");
        Assert.NotNull(Host.Find("Locked"));
        Assert.Null(GameManager.Instance.Prefab_to_Instantiate);
        Assert.Null(Host.Find("Specification"));
        Click(-5, -16);
        Assert.Empty(Units("TeamAUnits"));
    }

    [Theory]
    [InlineData(true, 10, "500", "10/10")]
    [InlineData(false, 5, "50", "5/5")]
    public void ADragOverMoreCellsThanTheTeamHoldsPlacesAFullTeam(bool sandbox, int size, string price, string members)
    {
        Open(sandbox);
        Select("Swordsman");
        List<float> path = new List<float>();
        // The path visits both rows at z -16 and -14 in each of the six columns, 12 cells in all.
        // Sandbox stops at the cap of 10 and shows 10 × 50 = 500 spent. Story stops at 5 and shows
        // 300 − 250 = 50 left.
        for (int x = -5; x <= 5; x += 2) path.AddRange(new float[] { x, -16, x, -14 });
        Drag(path.ToArray());
        Assert.Equal(size, Units("TeamAUnits").Count);
        Assert.Equal(size, Manager.TeamACount);
        Assert.Equal(price, Stage.Text("TeamAPrice"));
        Assert.Equal(members, Stage.Text("TeamAMembers"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StoryPlacingStopsWhenTheBudgetIsSpentOrBelowThePrice()
    {
        Open(false);
        // A Tank costs more than the whole 300 budget, so nothing is placed.
        Select("Tank");
        Click(-5, -16);
        Assert.Empty(Units("TeamAUnits"));
        Select("Knight");
        // Each Knight costs 150. Two Knights spend the 300 exactly, and the third cell gets
        // nothing.
        Drag(-5, -16, -3, -16, -1, -16);
        Assert.Equal(2, Units("TeamAUnits").Count);
        Assert.Equal("0", Stage.Text("TeamAPrice"));
        Assert.Equal("2/5", Stage.Text("TeamAMembers"));
    }

    [Fact]
    public void KamikazeCapRefusesAThirdKamikazeWithThePopupButNotOtherUnits()
    {
        Open(true);
        Select("Swordsman");
        Drag(-5, -16, -3, -16);
        Select("Kamikaze");
        Drag(-1, -16, 1, -16);
        Assert.Equal(4, Units("TeamAUnits").Count);
        Assert.Null(Host.Find("PopUp"));
        // A third Kamikaze is pressed and held for 20 frames on an empty cell. It is still refused
        // and the popup is shown.
        Mouse(3, -16, true);
        for (int k = 0; k < 20; k++) Mouse(3, -16, null);
        Mouse(3, -16, false);
        Assert.Equal(4, Units("TeamAUnits").Count);
        Assert.NotNull(Host.Find("PopUp"));
        Select("Archer");
        // The same cell still accepts a unit of another kind, since the cap applies only to
        // Kamikazes.
        Click(3, -16);
        Assert.Equal(5, Units("TeamAUnits").Count);
        // The popup closes on its own within 2.1 seconds.
        Host.Run(2.1f);
        Assert.Null(Host.Find("PopUp"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RemovingAKamikazeLetsAnotherBePlacedUnderTheCap()
    {
        Open(true);
        Select("Kamikaze");
        Drag(-5, -16, -3, -16);
        // Clicking a placed Kamikaze removes it, and that frees a place under the cap for the next
        // one.
        Click(-5, -16);
        Click(-1, -16);
        Assert.Equal(2, Units("TeamAUnits").Count);
        Assert.Equal("2/10", Stage.Text("TeamAMembers"));
    }

    [Fact]
    public void PlaneRemovalRefundsTheRemovedUnitNotTheSelectedOne()
    {
        Open(false, OnePlane);
        Select("Swordsman");
        // In OnePlane mode, (-1, -12) is a point on the single placing plane.
        Click(-1, -12);
        Assert.Equal("250", Stage.Text("TeamAPrice"));
        Select("Tank");
        // Clicking the placed Swordsman while a Tank is selected removes the Swordsman and refunds
        // its 50. The full 300 returns, not a Tank's price.
        Click(-1, -12);
        Assert.Empty(Units("TeamAUnits"));
        Assert.Equal("300", Stage.Text("TeamAPrice"));
    }

    [Theory]
    [InlineData(PerCell, true, "0")]
    [InlineData(PerCell, false, "300")]
    [InlineData(OnePlane, true, "0")]
    [InlineData(OnePlane, false, "300")]
    public void PressingAPlacedUnitRemovesItAndRefundsIt(NPCSpawner.PlacingType placing, bool sandbox, string price)
    {
        Open(sandbox, placing);
        // PerCell keeps every GridA cell active. OnePlane leaves at least one inactive.
        Assert.Equal(placing == PerCell, Cells(Manager.GridA).All(c => c.activeSelf));
        Select("Archer");
        Click(-1, -12);
        GameObject unit = Units("TeamAUnits").Single();
        Assert.NotEqual(price, Stage.Text("TeamAPrice"));
        Click(-1, -12);
        // The == operator uses Unity's null check, which is true once the unit has been destroyed.
        Assert.True(unit == null);
        Assert.Empty(Manager.TeamA_NPC);
        Assert.Equal(price, Stage.Text("TeamAPrice"));
        Assert.Equal(sandbox ? "0/10" : "0/5", Stage.Text("TeamAMembers"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ADragKeepsTheModeOfTheCellItStartsOn()
    {
        Open(true);
        Select("Swordsman");
        // Units are placed at x -3 and 1. The first child, the one at -3, must survive the next
        // drag.
        Click(-3, -16);
        Click(1, -16);
        GameObject kept = Units("TeamAUnits").First();
        // The drag starts on an empty cell, so it places. It fills -5 and -1 and passes over the
        // occupied -3 without removing it, which makes 4 units.
        Drag(-5, -16, -3, -16, -1, -16);
        Assert.True(kept != null);
        Assert.Equal(4, Units("TeamAUnits").Count);
        // This drag starts on an occupied cell, so it removes. It clears -3, -5 and 1, does
        // nothing at the empty 3, and leaves only the unit at -1.
        Drag(-3, -16, -5, -16, 3, -16, 1, -16);
        Assert.Equal(new[] { -1f }, Units("TeamAUnits").Select(u => Mathf.Round(u.transform.position.x)));
        Assert.Equal("1/10", Stage.Text("TeamAMembers"));
        Assert.Equal(1, Manager.TeamACount);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AReleaseOffTheGridEndsTheDrag()
    {
        Open(true);
        Select("Swordsman");
        // The release at (0, 0) lies off both grids. The held move that follows must place
        // nothing, because the drag has ended.
        Drag(-5, -16, 0, 0);
        Mouse(-3, -16, null);
        Assert.Single(Units("TeamAUnits"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StoryModeRefusesTeamBCells()
    {
        Open(false);
        Select("Swordsman");
        // With GridB hidden, the click hits no cell and logs nothing.
        Click(-5, 6);
        Assert.DoesNotContain("[Error] No Prefab Found in Meta", Host.Log);
        Manager.GridB.SetActive(true); // the refusal behind the hidden grid
        // Once GridB is active, the click reaches the placing code. Story mode logs the error and
        // places no unit on either side.
        Click(-5, 6);
        Assert.Contains("[Error] No Prefab Found in Meta", Host.Log);
        Assert.Equal(3, Units("TeamBUnits").Count);
        Assert.Empty(Units("TeamAUnits"));
    }

    [Theory]
    [InlineData(-16, "TeamAUnits", 10, NPCTeams.TeamA)]
    [InlineData(16, "TeamBUnits", 11, NPCTeams.TeamB)]
    public void APlacedUnitIsSetUpWithItsAttributesAndJoinsItsTeam(float z, string parent, int layer, NPCTeams team)
    {
        Stage.Fresh();
        // Slot 2 is upgraded, so the Knight placed here has upgraded stats: 475 health, 38 damage,
        // 9 range and 6.5 speed.
        SaveData.Instance.CharacterIDs[2].UpgradeID = 1;
        GameManager.Instance.Sandbox = true;
        Stage.Open("GamePlay");
        Select("Knight");
        // In sandbox, both grids accept placement. z 16 is the far row of GridB, whose rows start
        // at 6.
        Click(3, z);
        NPCBehaviour unit = Units(parent).Single().GetComponent<NPCBehaviour>();
        Assert.Equal("Knight", unit.name);
        Assert.Equal(475f, unit.Health);
        Assert.Equal(38f, unit.Damage);
        Assert.Equal(9f, unit.AttackRange);
        Assert.Equal(6.5f, unit.GetComponent<NPCMovement>().MoveSpeed);
        Assert.Equal(1, unit.UpgradeId);
        Assert.Equal(team, unit.Team);
        // Every transform in the unit, including inactive children, must carry the team's layer.
        Assert.All(unit.GetComponentsInChildren<Transform>(true), t => Assert.Equal(layer, t.gameObject.layer));
        Assert.Equal(3f, unit.transform.position.x, 2);
        Assert.Equal(z, unit.transform.position.z, 2);
        List<NPCs> list = team == NPCTeams.TeamA ? Manager.TeamA_NPC : Manager.TeamB_NPC;
        Assert.Same(unit, list.Single().AI);
        // In sandbox, the upgraded Knight shows 200 spent on its side's price label.
        Assert.Equal("200", Stage.Text(team == NPCTeams.TeamA ? "TeamAPrice" : "TeamBPrice"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ToggleAddSwapsItsSprite()
    {
        Open(true);
        Image image = Stage.Find<Image>("ToggleAdd");
        // The first press turns the sprite to Place and the second turns it back to Remove.
        Host.PressButton("ToggleAdd");
        Assert.Equal("Place", image.sprite.name);
        Host.PressButton("ToggleAdd");
        Assert.Equal("Remove", image.sprite.name);
    }

    [Fact]
    public void ToggleUIStopsPlacementUntilPressedAgain()
    {
        Open(true);
        Select("Swordsman");
        // While ToggleUI is switched, clicks on the grid place nothing.
        Host.PressButton("ToggleUI");
        Click(-5, -16);
        Assert.Empty(Units("TeamAUnits"));
        Host.PressButton("ToggleUI");
        Click(-5, -16);
        Assert.Single(Units("TeamAUnits"));
    }
}
