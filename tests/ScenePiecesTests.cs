/*
 * Tests for smaller scene pieces, each built on its own or opened in a scene. They cover a Ball
 * projectile and its explosion, the main menu's background battle, the panel buttons of the
 * battlefield, the airplane engine sound and the banner ad start-up. Host.Build creates objects
 * inside the running frame loop, and Host.Run advances simulated time.
 */
using UnityEngine;
using Xunit;

public class ScenePiecesTests
{
    /// <summary>
    /// The explosion prefab's 0.5-second particle system lets AutoDestroy remove it shortly after
    /// the particles stop.
    /// </summary>
    static GameObject Explosion()
    {
        GameObject explosion = Host.CreatePrefab("Explosion");
        explosion.AddComponent<ParticleSystem>().duration = 0.5f;
        explosion.AddComponent<AutoDestroy>();
        return explosion;
    }

    [Fact]
    public void BallFliesItsRangeThenExplodesAndTheExplosionGoesWhenItsParticlesStop()
    {
        Stage.Fresh();
        Ball ball = null;
        Host.Build(delegate
        {
            ball = new GameObject("Ball").AddComponent<Ball>();
            ball.speed = 10;
            ball.range = 5;
            ball.ExploPtcl = Explosion();
        });
        // At speed 10, 0.25 seconds gives about 2.5 units, inside the range of 5.
        Host.Run(0.25f);
        Assert.InRange(ball.transform.position.z, 2f, 3f);
        // By 0.55 seconds the ball would have gone about 5.5 units, so it has reached its range,
        // removed itself and spawned the explosion near z 5.
        Host.Run(0.3f);
        Assert.True(ball == null);
        GameObject explosion = Host.Find("Explosion(Clone)");
        Assert.InRange(explosion.transform.position.z, 4.9f, 5.3f);
        // The explosion's 0.5-second particles end within the next 0.6 seconds, and AutoDestroy
        // removes it.
        Host.Run(0.6f);
        Assert.True(explosion == null);
    }

    [Fact]
    public void BallExplodesOnAnyTriggerContact()
    {
        Stage.Fresh();
        Host.Build(delegate
        {
            Ball ball = new GameObject("Ball").AddComponent<Ball>();
            ball.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            ball.gameObject.AddComponent<Rigidbody>().useGravity = false;
            ball.speed = 10;
            ball.ExploPtcl = Explosion();
            GameObject wall = new GameObject("Wall");
            // The wall is centred at z 2. Contact with its collider comes before that point, so
            // the explosion lands between z 1 and 2.
            wall.transform.position = new Vector3(0, 0, 2);
            wall.AddComponent<BoxCollider>();
        });
        Host.Run(0.3f);
        Assert.Null(Host.Find("Ball"));
        Assert.InRange(Host.Find("Explosion(Clone)").transform.position.z, 1f, 2f);
    }

    [Fact]
    public void MainMenuBattleStartsWithTheSceneAndItsUnitsFightTheirOpponents()
    {
        Stage.Fresh();
        Stage.Open("MainMenu");
        // Within 3 seconds the menu's 2-versus-2 battle has started. The two swordsmen have each
        // other as targets and team A's is attacking.
        Host.Run(3);
        NPCManager manager = Stage.Find<NPCManager>("NPCManager");
        Assert.Equal(2, manager.TeamACount);
        Assert.Equal(2, manager.TeamBCount);
        NPCBehaviour a = Stage.Find<NPCBehaviour>("SwordsmanTeamA"), b = Stage.Find<NPCBehaviour>("SwordsmanTeamB");
        Assert.Equal(NPCStates.Attack, a.GetStateMachine().CurrentState);
        Assert.Same(b, a.TargetAI_B);
        Assert.Same(a, b.TargetAI_B);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void InAndOutButtonsSwapThemselvesAndMoveTheInfoPanel()
    {
        Stage.Fresh();
        GameManager.Instance.Sandbox = true;
        Stage.Open("GamePlay");
        Transform info = Host.Find("InfoPanel").transform;
        Assert.True(Host.PressButton("InButton"));
        Assert.Null(Host.Find("InButton"));
        Assert.NotNull(Host.Find("OutButton"));
        // InButton replaces itself with OutButton and moves the info panel down by 400. OutButton
        // puts it back at the origin.
        Assert.Equal(new Vector3(0, -400, 0), info.localPosition);
        Assert.True(Host.PressButton("OutButton"));
        Assert.NotNull(Host.Find("InButton"));
        Assert.Equal(Vector3.zero, info.localPosition);
    }

    [Fact]
    public void BattlePanelsSwapWhenTheBattleStarts()
    {
        Stage.Fresh();
        GameManager.Instance.Sandbox = true;
        Stage.Open("GamePlay");
        CanvasGroup placement = Stage.Find<CanvasGroup>("PlacementPanel"), battle = Stage.Find<CanvasGroup>("BattlePanel");
        Assert.Equal(new object[] { 1f, true, 0f, false }, new object[] { placement.alpha, placement.interactable, battle.alpha, battle.interactable });
        Commands.Run("press Swordsman");
        // z -6 is the last row of GridA and z 6 the first row of GridB, so each team gets one
        // Swordsman before the battle starts.
        Commands.Run("click -1 -6");
        Commands.Run("click -1 6");
        Assert.True(Host.PressButton("StartBattle"));
        Assert.Equal(new object[] { 0f, false, 1f, true }, new object[] { placement.alpha, placement.interactable, battle.alpha, battle.interactable });
        // After the swap, StartBattle can no longer be pressed.
        Assert.False(Host.PressButton("StartBattle"));
    }

    [Fact]
    public void AirPlaneSoundPlaysOnceAtATimeAndEnds()
    {
        Stage.Fresh();
        AirPlaneMoveSound sound = null;
        Host.Build(delegate
        {
            sound = new GameObject("Engine").AddComponent<AirPlaneMoveSound>();
            sound.Source = sound.gameObject.AddComponent<AudioSource>();
            // The clip lasts one second: 44100 samples at 44100 Hz.
            sound.EngineSound = AudioClip.Create("Engine", 44100, 1, 44100, false);
        });
        sound.CallSound();
        Assert.True(sound.Source.isPlaying);
        Host.Run(0.5f);
        // A call while the sound is playing does not restart it, so it has ended by 1.1 seconds.
        sound.CallSound();
        Host.Run(0.6f);
        Assert.False(sound.Source.isPlaying);
        sound.CallSound();
        // EndSound stops playback at once, even right after CallSound.
        sound.EndSound();
        Assert.False(sound.Source.isPlaying);
    }

    [Fact]
    public void BannerStartsTheAdPluginPiecesWhichReachTheAndroidActivity()
    {
        Stage.Fresh();
        Stage.Open("MainMenu");
        Assert.True(Host.PressButton("ShowBanner"));
        // Starting the banner creates the plugin's advertising-id wrapper and asks it to generate
        // an id. It reads the screen width in dp and in pixels, then logs the banner request.
        Assert.Contains("[Android] com.consoliadsplugin.helper.AdvertisingIDUnityWrapper.getInstance()", Host.Log);
        Assert.Contains(Host.Log, line => line.StartsWith("[Android] com.consoliadsplugin.helper.AdvertisingIDUnityWrapper.getInstance.generateAdvertisingId(") && line.EndsWith(", GSF_AdsManager)"));
        Assert.Contains(Host.Log, line => line.EndsWith("getResources.getConfiguration.screenWidthDp"));
        Assert.Contains(Host.Log, line => line.EndsWith("getResources.getDisplayMetrics.widthPixels"));
        Assert.Contains("Ads: show banner sequence 1 at \"Main Menu\", 0 wide of 0 pixels", Host.Log);
    }
}
