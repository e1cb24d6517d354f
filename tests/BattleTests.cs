/*
 * Drives the battle scene end to end through Stage, Host and Commands. Each test opens GamePlay
 * fresh in sandbox or story mode, then places units, either by clicking with a picture selected or
 * by spawning them directly through Unit. It then advances frames and checks state machines,
 * health, team counts, scene objects and label texts. Time moves only through Host.Step and
 * Host.Run, and RunUntil counts one second as 60 steps. Most tests end by asserting that
 * Host.Exceptions is empty, so an exception collected there fails the test even when the visible
 * results match.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    static NPCManager Manager { get { return NPCManager.Instance; } }

    /// <summary>
    /// Resets the stage and sets the game mode before the GamePlay scene opens, then steps one
    /// frame; story-mode tests pass false.
    /// </summary>
    static void Battlefield(bool sandbox)
    {
        Stage.Fresh();
        GameManager.Instance.Sandbox = sandbox;
        Stage.Open("GamePlay");
        Host.Step();
    }

    /// <summary>
    /// Sends a press and then a release at the same x and z; with a picture selected, each such
    /// pair places one unit, as the team count of 2 after two clicks shows.
    /// </summary>
    static void Click(float x, float z)
    {
        Commands.Mouse(x, z, true);
        Commands.Mouse(x, z, false);
    }

    static void Select(string unit)
    {
        // Fails the test at once if no unit picture of that name can be pressed.
        Assert.True(Commands.PressPicture(unit));
    }

    // A unit set up as the spawner sets up a placed one.
    static NPCBehaviour Unit(int id, NPCTeams team, float x, float z)
    {
        CharacterMeta meta = GameMeta.GetCharacterMeta(id, 0);
        NPCBehaviour unit = UnityEngine.Object.Instantiate(meta.Prefab, new Vector3(x, 1, z), Quaternion.identity).GetComponent<NPCBehaviour>();
        unit.Team = team;
        NPCTypes type = unit.GetComponent<NPCBehaviourType>().Type;
        // Air units are lifted 8 above the spawn point and lose gravity so that they stay aloft.
        if (type == NPCTypes.AirWithContinueFire || type == NPCTypes.AirWithStaticFire)
        {
            unit.transform.position += Vector3.up * 8;
            unit.GetComponent<Rigidbody>().useGravity = false;
        }
        unit.name = meta.CharacterName;
        AttributesSetter set = unit.GetComponent<AttributesSetter>();
        // Health is the meta value times 2.5; the tests expect 250 for id 0, so 249 damage later
        // leaves 1.
        set.att.Health = meta.CharacterAttributes.Health * 2.5f;
        set.att.AttackRange = meta.CharacterAttributes.AttackRange;
        set.att.AttackDelay = meta.CharacterAttributes.AttackDelay;
        set.att.Damage = meta.CharacterAttributes.Damage;
        set.att.MoveTorque = meta.CharacterAttributes.Speed;
        set.characterID = id;
        set.Team = team;
        set.OverwriteAttributes();
        return unit;
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        // Steps at most seconds * 60 frames and stops early once done holds; for 30 seconds that
        // is 1800 steps. The final assert fails the test if the condition never came true.
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
        Assert.True(done());
    }

    static string Labels(string prefix)
    {
        // Reads the six counters in a fixed order. With the prefix Complete, for example, it reads
        // CompleteTotalA, CompleteKilledA and so on, joined by spaces into a string like "2 1 0 1
        // 0 1".
        return string.Join(" ", new[] { "TotalA", "KilledA", "DeadA", "TotalB", "KilledB", "DeadB" }.Select(l => Stage.Text(prefix + l)));
    }

    // A fight that stays far off, so deaths of other units do not end the battle.
    static void StartWithBystanders()
    {
        // The team B bystander is counted in TeamBCount, which is why tests expect 2 before their
        // own unit dies and 1 after.
        Unit(0, NPCTeams.TeamA, 4, -16);
        Unit(0, NPCTeams.TeamB, 4, 30);
        Assert.True(Host.PressButton("StartBattle"));
    }

    [Fact]
    public void SandboxBattleOfPlacedUnitsRunsToItsResultWithTenGems()
    {
        Battlefield(true);
        Select("Swordsman");
        // Two swordsmen go on the negative-z side and one archer on the positive side, which gives
        // the counts 2 and 1 that the labels check later.
        Click(-1, -6);
        Click(1, -6);
        Select("Archer");
        Click(1, 8);
        Assert.True(Host.PressButton("StartBattle"));
        Assert.True(GameManager.Instance.BattleStarted);
        Assert.Null(Host.Find("GridA"));
        Assert.Equal("2", Stage.Text("CurrentTeamA"));

        RunUntil(() => Host.Find("BattleCompleted") != null, 30);
        Assert.Equal("A获胜", Stage.Text("SandBoxWinText"));
        // Team A: 2 total, 1 killed, 0 dead; team B: 1 total, 0 killed, 1 dead.
        Assert.Equal("2 1 0 1 0 1", Labels("Complete"));
        Assert.Equal("0", Stage.Text("CurrentTeamB"));
        // The sandbox win gives 10 gems, stored both in SaveData and under the fenshu key.
        Assert.Equal(10, SaveData.Instance.Gems);
        Assert.Equal(10, PlayerPrefs.GetInt("fenshu"));
        Assert.False(GameManager.Instance.BattleStarted);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StartBattleWithAnEmptyTeamShowsThePopupAndDoesNotStart()
    {
        Battlefield(true);
        Select("Swordsman");
        // Only team A gets a unit, which is the case that blocks the start.
        Click(-1, -6);
        Assert.True(Host.PressButton("StartBattle"));
        Assert.NotNull(Host.Find("PopUp"));
        Assert.False(GameManager.Instance.BattleStarted);
        Assert.NotNull(Host.Find("GridA"));
        // Within three seconds the popup has closed and the placed swordsman is still Idle.
        Host.Run(3);
        Assert.Null(Host.Find("PopUp"));
        Assert.Equal(NPCStates.Idle, Stage.Find<NPCStateManager>("Swordsman").CurrentState);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(-1)]
    public void CavalryRetreatsAheadOfItselfAfterItsChargeAndComesBack(int ahead)
    {
        Battlefield(true);
        Select("Knight");
        // ahead flips the whole layout: with 1 the knight starts on the negative side and faces
        // positive z, and with -1 every z is mirrored.
        Click(1, -8 * ahead);
        Select("Swordsman");
        Click(1, 8 * ahead);
        NPCBehaviour knight = Stage.Find<NPCBehaviour>("Knight");
        // The positions are then set directly, with the knight at z -14*ahead and the swordsman at
        // -8*ahead, 6 apart along the charge line.
        knight.transform.position = new Vector3(1, 1, -14 * ahead);
        Stage.Find<NPCBehaviour>("Swordsman").transform.position = new Vector3(1, 1, -8 * ahead);
        Assert.True(Host.PressButton("StartBattle"));
        RunUntil(() => knight.GetStateMachine().CurrentState == NPCStates.Retreat, 5);
        Transform point = knight.GetBehaviouType().RetreatPoint;
        // The retreat point must lie 19 to 21 further along ahead than the knight. With ahead -1
        // and the knight at z 5, for example, it lies between z -16 and -14.
        Assert.InRange((point.position.z - knight.transform.position.z) * ahead, 19f, 21f);
        RunUntil(() => knight.GetStateMachine().CurrentState == NPCStates.Chase, 5);
        // Unity's overloaded == is used here, so this passes once the point object has been
        // destroyed after the knight goes back to Chase.
        Assert.True(point == null);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(true, "BattleCompleted", "Complete", "1 3 0 3 0 3", 2)]
    [InlineData(false, "BattleLoose", "Fail", "1 0 1 3 1 0", 1)]
    public void StoryLevelEndsOnTheWinOrLoseScreenAfterTheActionCamera(bool won, string screen, string prefix, string labels, int level)
    {
        Battlefield(false);
        Select("Swordsman");
        Click(-1, -6);
        Assert.True(Host.PressButton("StartBattle"));
        // The resting camera position is taken before the shake, so the later equality shows that
        // the shake and the action camera leave it unchanged.
        Vector3 rest = Camera.main.transform.position;
        CameraMovement.Instance.CameraShake();
        // Kills the losing side outright with 10000 damage. ToList copies the list first, so
        // deaths during the loop do not change what it walks.
        foreach (NPCs unit in (won ? Manager.TeamB_NPC : Manager.TeamA_NPC).ToList()) unit.AI.ReceiveDamage(10000);

        // Slow motion at 0.5 must begin within 0.2 s (12 steps) of the kills, with the action
        // camera replacing the main one.
        RunUntil(() => Time.timeScale == 0.5f, 0.2f);
        Assert.NotNull(Host.Find("ActionCamera"));
        Assert.Null(Host.Find("Main Camera"));
        // The time scale is still 0.5 after 2.4 s more and back to 1 after another 0.2 s, so slow
        // motion ends between those two checks.
        Host.Run(2.4f);
        Assert.Equal(0.5f, Time.timeScale);
        Host.Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(rest, Host.Find("Main Camera").transform.position);
        Assert.Null(Host.Find("ActionCam"));

        Assert.NotNull(Host.Find(screen));
        Assert.Null(Host.Find(won ? "BattleLoose" : "BattleCompleted"));
        // On a win, "1 3 0 3 0 3" means one team A unit killed three and was not lost, and all
        // three team B units are dead. On a loss, "1 0 1 3 1 0" means team B killed the one team A
        // unit and lost none.
        Assert.Equal(labels, Labels(prefix));
        // Winning moves CurrentLevel to 2, losing keeps it at 1, and story mode gives no gems
        // either way.
        Assert.Equal(level, GameManager.Instance.CurrentLevel);
        Assert.Equal(0, SaveData.Instance.Gems);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(2, false)]
    public void TargetIsTheNearestOfTheLeastAttacked(int nearAttackers, bool takesNear)
    {
        Battlefield(true);
        NPCBehaviour a = Unit(1, NPCTeams.TeamA, 0, -10);
        NPCBehaviour near = Unit(0, NPCTeams.TeamB, 0, 0), far = Unit(0, NPCTeams.TeamB, 0, 8);
        // With two attackers on the nearer enemy, the farther one, which has none, is picked; with
        // zero attackers the nearer one is picked.
        near.CurrentAttackers = nearAttackers;
        // FindNearestNPC both returns the target transform and stores the chosen unit in
        // TargetAI_B, so the test checks both.
        Transform target = Manager.FindNearestNPC(NPCTeams.TeamA, a.transform, a, false);
        Assert.Same(takesNear ? near : far, a.TargetAI_B);
        Assert.Same(a.TargetAI_B.transform, target);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void MeleeUnitsPassOverFlyingTargetsToFartherGroundUnits(int attacker, bool takesPlane)
    {
        Battlefield(true);
        NPCBehaviour a = Unit(attacker, NPCTeams.TeamA, 0, -10);
        // The plane (id 5) is placed nearer, at z 0, and the ground swordsman 8 further on.
        NPCBehaviour plane = Unit(5, NPCTeams.TeamB, 0, 0), ground = Unit(0, NPCTeams.TeamB, 0, 8);
        Transform target = Manager.FindNearestNPC(NPCTeams.TeamA, a.transform, a, false);
        // The swordsman (id 0) skips the plane, while the archer (id 1) takes it.
        Assert.Same(takesPlane ? plane : ground, a.TargetAI_B);
        Assert.Same(a.TargetAI_B.transform, target);
    }

    [Fact]
    public void DamageLowersHealthAndAUnitDiesAtExactlyZero()
    {
        Battlefield(true);
        NPCBehaviour b = Unit(0, NPCTeams.TeamB, 0, 10);
        StartWithBystanders();
        // 249 of 250 leaves 1, so after 0.3 s the unit is still alive and still counted.
        b.ReceiveDamage(249);
        Host.Run(0.3f);
        Assert.Equal(1, b.Health);
        Assert.NotEqual(NPCStates.Dead, b.GetStateMachine().CurrentState);
        Assert.Equal(2, Manager.TeamBCount);
        // The last point of damage brings health to exactly 0. Within 0.3 s the unit is disabled
        // and dropped both from TeamBCount and from the CurrentTeamB label.
        b.ReceiveDamage(1);
        Assert.Equal(0, b.Health);
        Host.Run(0.3f);
        Assert.Equal(1, Manager.TeamBCount);
        Assert.False(b.enabled);
        Assert.Equal("1", Stage.Text("CurrentTeamB"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HealerHealsItsOwnLayerByHalfUpToTheCap()
    {
        Battlefield(true);
        NPCBehaviour healer = Unit(3, NPCTeams.TeamA, 0, -10);
        NPCBehaviour low = Unit(0, NPCTeams.TeamA, 2, -10), high = Unit(0, NPCTeams.TeamA, -2, -10);
        NPCBehaviour enemy = Unit(0, NPCTeams.TeamB, 0, -8), away = Unit(0, NPCTeams.TeamA, 8, -10);
        Host.Step();
        low.ReceiveDamage(200);
        high.ReceiveDamage(50);
        enemy.ReceiveDamage(200);
        away.ReceiveDamage(200);
        // FireWeapon is called directly, so a single heal is checked without starting a battle.
        healer.GetComponent<NPCWeapon>().FireWeapon();
        // low: 250-200 = 50, plus 125 (half of 250) gives 175. high: 200 plus 125 is capped at
        // 250. The healer stays at 150, and the enemy and the team A unit 8 away stay at 50.
        Assert.Equal(175, low.Health);
        Assert.Equal(250, high.Health);
        Assert.Equal(150, healer.Health);
        Assert.Equal(50, enemy.Health);
        Assert.Equal(50, away.Health);
        Assert.NotNull(Host.Find("HealEffect(Clone)"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AHealerHealsAUnitWoundedInBattleAtEachFiring()
    {
        Battlefield(true);
        Unit(3, NPCTeams.TeamA, 0, -10);
        NPCBehaviour wounded = Unit(1, NPCTeams.TeamA, 2, -10);
        Unit(3, NPCTeams.TeamB, 0, 6); // in both units' range, so the healer fires and the archer stays
        StartWithBystanders();
        Host.Step();
        for (int firing = 0; firing < 2; firing++)
        {
            // Drops health to exactly 10 each time, so any rise above 10 within 3 s shows a new
            // heal, and the loop checks this twice in a row.
            wounded.ReceiveDamage(wounded.Health - 10);
            RunUntil(() => wounded.Health > 10, 3);
        }
    }

    [Fact]
    public void ASequencialAttackSpawnsItsWholeBurstAtItsTarget()
    {
        Battlefield(true);
        NPCBehaviour dragon = Unit(6, NPCTeams.TeamA, 0, -10);
        Unit(9, NPCTeams.TeamB, 0, 6);
        Assert.True(Host.PressButton("StartBattle"));
        Func<int> fireballs = () => Host.Objects().Count(go => go.name == "Fireball(Clone)" && go.activeInHierarchy);
        RunUntil(() => fireballs() > 0, 10);
        // A quarter second after the first fireball appears, the number of active ones must equal
        // the weapon's SequenceCount.
        Host.Run(0.25f);
        Assert.Equal(dragon.GetComponent<NPCWeapon>().SequenceCount, fireballs());
    }

    [Theory]
    [InlineData(0, 3f)]
    [InlineData(1, 5f)]
    public void FootSoldiersSinkOrFallAsRagdollThenGo(int id, float life)
    {
        Battlefield(true);
        NPCBehaviour b = Unit(id, NPCTeams.TeamB, 0, 10);
        StartWithBystanders();
        float y = b.transform.position.y;
        b.ReceiveDamage(10000);
        Host.Run(0.2f);
        Assert.False(b.enabled);
        Assert.Equal(1, Manager.TeamBCount);
        // The swordsman (id 0) sinks in its Death animation with a DeathMovement, while the archer
        // (id 1) goes ragdoll with its animator off and every ragdoll body falling freely.
        if (id == 0)
        {
            Assert.NotNull(b.GetComponent<DeathMovement>());
            Assert.True(b.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Death"));
            Assert.True(b.transform.position.y < y);
        }
        else
        {
            Assert.False(b.GetComponent<Animator>().enabled);
            Assert.All(b.GetBehaviouType().RagDoll.GetComponentsInChildren<Rigidbody>(), r => Assert.True(!r.isKinematic && r.useGravity));
        }
        // After 0.2 + life - 0.4 = life - 0.2 s the body remains, and after life + 0.2 s it is
        // gone: 2.8 and 3.2 s for id 0, 4.8 and 5.2 s for id 1.
        Host.Run(life - 0.4f);
        Assert.True(b != null);
        Host.Run(0.4f);
        Assert.True(b == null);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TankThrowsOffItsWheelsAndTurretAndItsWreckGoes()
    {
        Battlefield(true);
        NPCBehaviour tank = Unit(4, NPCTeams.TeamB, 0, 10);
        GameObject[] wheels = tank.GetComponent<CarCreating>().Wheels;
        GameObject turret = tank.GetBehaviouType().ChildThrowing;
        StartWithBystanders();
        tank.ReceiveDamage(10000);
        Host.Run(0.2f);
        Assert.Null(tank.transform.Find("Wheels"));
        // The wheels are unparented, given rigidbodies and have their rotators stopped. The turret
        // taken from ChildThrowing is also unparented and given a rigidbody, and the hull falls
        // under gravity.
        Assert.All(wheels, w => Assert.True(w.transform.parent == null && w.GetComponent<Rigidbody>() != null && !w.GetComponent<ObjectRotator>().enabled));
        Assert.Null(turret.transform.parent);
        Assert.NotNull(turret.GetComponent<Rigidbody>());
        Assert.True(tank.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(1, Manager.TeamBCount);
        // The wheels are gone by 2.2 s; the hull remains at 4.7 s and is gone by 5.2 s.
        Host.Run(2);
        Assert.All(wheels, w => Assert.True(w == null));
        Host.Run(2.5f);
        Assert.True(tank != null);
        Host.Run(0.5f);
        Assert.True(tank == null);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PlaneIsHiddenAndItsTeamColouredWreckFallsThenGoes()
    {
        Battlefield(true);
        NPCBehaviour plane = Unit(5, NPCTeams.TeamB, 0, 10);
        StartWithBystanders();
        plane.ReceiveDamage(10000);
        Host.Run(0.2f);
        // The plane is deactivated rather than destroyed. A separate wreck carries the team B
        // material, is already moving vertically and is gone by 5.2 s.
        Assert.False(plane.gameObject.activeSelf);
        Assert.Equal(1, Manager.TeamBCount);
        GameObject wreck = Host.Find("PlaneWreck(Clone)");
        Assert.Equal("Plane_TeamB", wreck.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.True(wreck.GetComponent<Rigidbody>().velocity.y != 0);
        Host.Run(5);
        Assert.True(wreck == null);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void ExplosionHurtsEnemiesInsideItsRadiusOnlyOnce(float destroyTime)
    {
        Battlefield(true);
        NPCBehaviour kamikaze = Unit(7, NPCTeams.TeamA, 0, -2);
        // The bomb's DestroyTime is set to 0 or 2 so the test checks that the damage stays one hit
        // per unit whether or not the bomb lingers.
        kamikaze.GetComponent<NPCWeapon>().Projectile.GetComponent<NPCProjectileBullet>().DestroyTime = destroyTime;
        NPCBehaviour hit = Unit(0, NPCTeams.TeamB, 0, 1), near = Unit(0, NPCTeams.TeamB, 2, 1), far = Unit(0, NPCTeams.TeamB, 5, 1);
        NPCBehaviour friend = Unit(0, NPCTeams.TeamA, -1, 1);
        Host.Step();
        kamikaze.TargetAI_T = hit.transform;
        kamikaze.GetComponent<NPCWeapon>().FireWeapon();
        Host.Run(1);
        // From 250, the hit unit loses 100 and the one 2 away loses 50. The one 5 away is outside
        // the radius, and the team A friend is untouched.
        Assert.Equal(150, hit.Health);
        Assert.Equal(200, near.Health);
        Assert.Equal(250, far.Health);
        Assert.Equal(250, friend.Health);
        Assert.NotNull(Host.Find("Explosion(Clone)"));
        Host.Run(destroyTime);
        Assert.Null(Host.Find("Bomb(Clone)"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AnArrowThatMissesLandsAndGoesBackToThePool()
    {
        Battlefield(true);
        NPCBehaviour archer = Unit(1, NPCTeams.TeamA, 0, -10), target = Unit(0, NPCTeams.TeamB, 0, 0);
        Host.Step();
        archer.TargetAI_T = target.transform;
        archer.GetComponent<NPCWeapon>().FireWeapon();
        // Moving the target 20 aside right after firing makes the arrow miss. After 3 s, Host.Find
        // no longer gives the arrow and the target keeps 250.
        target.transform.position = new Vector3(20, 1, 0);
        Host.Run(3);
        Assert.Null(Host.Find("Arrow(Clone)"));
        Assert.Equal(250, target.Health);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AnAirUnitGoesDownOnlyOverItsLandingPoint()
    {
        Battlefield(true);
        NPCBehaviour plane = Unit(5, NPCTeams.TeamA, 0, -10);
        Host.Step();
        Transform landing = new GameObject("Landing").transform;
        plane.GetBehaviouType().LandingPoint = landing;
        landing.position = new Vector3(-4, 0, -16);
        // The landing point is first off to one side and FlyDown must not start; it is then put
        // straight below the plane and FlyDown starts.
        plane.RetreatForwardGoesDown();
        Assert.NotEqual(NPCStates.FlyDown, plane.GetStateMachine().CurrentState);
        landing.position = new Vector3(plane.transform.position.x, 0, plane.transform.position.z);
        plane.RetreatForwardGoesDown();
        Assert.Equal(NPCStates.FlyDown, plane.GetStateMachine().CurrentState);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TwoKamikazesDieAfterTheirOneShotInADraw()
    {
        Battlefield(true);
        Select("Kamikaze");
        Click(-1, -6);
        // The same picture is used for both sides, with one kamikaze placed at z -6 and one at z
        // 6.
        Click(-1, 6);
        // The two units are captured before the start so they can still be checked after they die.
        NPCBehaviour[] both = Manager.TeamA_NPC.Concat(Manager.TeamB_NPC).Select(n => n.AI).ToArray();
        Assert.True(Host.PressButton("StartBattle"));
        RunUntil(() => Host.Find("BattleCompleted") != null, 20);
        Assert.Equal("平局", Stage.Text("SandBoxWinText"));
        Assert.Equal("1 1 1 1 1 1", Labels("Complete"));
        // Both end disabled with health above 0, so they die by their own shot rather than by
        // damage, and each side counts 1 kill and 1 death.
        Assert.All(both, k => Assert.True(!k.enabled && k.Health > 0));
        Assert.Empty(Host.Exceptions);
    }
}
