using UnityEngine;
using Xunit;

public class ScenePiecesTests
{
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
        Host.Run(0.25f);
        Assert.InRange(ball.transform.position.z, 2f, 3f);
        Host.Run(0.3f);
        Assert.True(ball == null);
        GameObject explosion = Host.Find("Explosion(Clone)");
        Assert.InRange(explosion.transform.position.z, 4.9f, 5.3f);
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
            wall.transform.position = new Vector3(0, 0, 2);
            wall.AddComponent<BoxCollider>();
        });
        Host.Run(0.3f);
        Assert.Null(Host.Find("Ball"));
        Assert.InRange(Host.Find("Explosion(Clone)").transform.position.z, 1f, 2f);
    }
}
