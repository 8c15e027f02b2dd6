using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays GameScene, as example/ builds it, from its first frame.</summary>
public class GameTests
{
    public GameTests()
    {
        Random.InitState(7);
        SceneManager.scenes["GameScene"] = GameScene.Build;
        SceneManager.LoadScene("GameScene");
        Input.held.Clear();
        Input.mouseHeld = false;
        Input.mousePosition = new Vector3(400, 300, 0);
        Run(1);
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(1 / 60f);
    }

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
    static GameManager Manager => Find<GameManager>();
    static Transform Ship => Find<PlayerController>()?.transform;
    static Transform Planet => Find<Planet>().transform;
    static Vector3 CameraAt => Camera.main.transform.position;

    static T Spawn<T>(T prefab, float x, float z) where T : Object => Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity);
    static AsteroidController Asteroid(float x, float z) => Spawn(Find<AsteroidSpawner>().spawner, x, z);
    static EnemyController Enemy(int type, float x, float z) => Spawn(Find<EnemySpawner>().spawner[type], x, z);

    [Fact]
    public void StartSpawnsShipAimsCameraAndDrawsPlayRing()
    {
        Assert.Equal(-5, Ship.position.z);
        Assert.Same(Planet, Camera.main.GetComponent<CameraController>().mainTarget);
        LineRenderer ring = Manager.GetComponent<LineRenderer>();
        Assert.Equal(51, ring.positionCount);
        Assert.Equal(Manager.playRadius, ring.GetPosition(50).magnitude, 3);
        Assert.False(Manager.endScreenUI.isActiveAndEnabled);
    }

    [Fact]
    public void StartScreenFollowsCurveThenHides()
    {
        Run(29);
        Assert.Equal(0.5f, Manager.startScreenUI.GetComponent<CanvasGroup>().alpha, 2);
        Run(180);
        Assert.True(Manager.startScreenUI.isActiveAndEnabled);
        Run(60);
        Assert.False(Manager.startScreenUI.isActiveAndEnabled);
    }

    [Fact]
    public void KeysPushShipAndLaterKeyWins()
    {
        Input.held.Add(KeyCode.D);
        Run(20);
        Assert.True(Ship.position.x > 0.2f);
        Input.held.Clear();
        Input.held.Add(KeyCode.W);
        Input.held.Add(KeyCode.S);
        Run(20);
        Assert.True(Ship.position.z < -5.2f);
    }

    [Fact]
    public void ShipPastPlayRadiusIsPushedBack()
    {
        Ship.position = new Vector3(Manager.playRadius + 1, 0, 0);
        Run(10);
        Assert.True(Ship.GetComponent<Rigidbody>().velocity.x < -5);
        Assert.Single(Debug.rays);
    }

    [Fact]
    public void ShipTurnsTowardCursor()
    {
        Input.mousePosition = new Vector3(800, 300, 0);
        Run(60);
        Assert.InRange(Ship.rotation.eulerAngles.y, 80, 90);
    }

    [Theory]
    [InlineData(true, 2)]
    [InlineData(false, 1)]
    public void FiringWaitsForShootRateAndReleaseRefillsOnlyWithRapidFire(bool rapidFire, int bullets)
    {
        Ship.GetComponent<Shooter>().rapidFire = rapidFire;
        Input.mousePosition = new Vector3(400, 0, 0);
        Run(20);
        Input.mouseHeld = true;
        Run(10);
        Assert.Equal(1, Count<Bullet>());
        Input.mouseHeld = false;
        Run(1);
        Input.mouseHeld = true;
        Run(1);
        Assert.Equal(bullets, Count<Bullet>());
    }

    [Fact]
    public void BulletsFlyAheadAndEndAfterLifeTime()
    {
        Ship.GetComponent<Shooter>().shootPoint.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        Input.mouseHeld = true;
        Run(20);
        Input.mouseHeld = false;
        Run(100);
        Transform bullet = Find<Bullet>().transform;
        Assert.Equal(-4.2f, bullet.position.z, 3);
        Assert.True(bullet.position.x > 25);
        Run(20);
        Assert.Equal(0, Count<Bullet>());
    }

    [Fact]
    public void BulletsCostWhatTheyHitOneHitPointButNotThePlanet()
    {
        Health enemy = Enemy(0, 0, -3).GetComponent<Health>();
        Input.mouseHeld = true;
        Run(20);
        Input.mouseHeld = false;
        Assert.Equal(1, enemy.hitPoints);
        Object.Destroy(enemy.gameObject);
        Run(30);
        Assert.Equal(10, Planet.GetComponent<Health>().hitPoints);
        Assert.Equal(0, Count<Bullet>());
    }

    [Fact]
    public void AsteroidsAppearOnSpawnRingAimedNearPlanet()
    {
        AsteroidSpawner spawner = Find<AsteroidSpawner>();
        Run(120);
        Vector3 at = Find<AsteroidController>().transform.position;
        Assert.Equal(spawner.spawnRadius, at.magnitude, 1);
        Vector3 toward = Find<AsteroidController>().GetComponent<Rigidbody>().velocity.normalized;
        Assert.True(Vector3.Dot(toward, -at.normalized) > 0.99f);
    }

    [Fact]
    public void AsteroidSpawnerWithoutTargetNeitherSpawnsNorAdvances()
    {
        AsteroidSpawner spawner = Find<AsteroidSpawner>();
        spawner.target = null;
        Run(180);
        spawner.target = Planet;
        Run(1);
        Assert.Equal(0, Count<AsteroidController>());
    }

    [Fact]
    public void AsteroidsBounceAndLoseHitPointButFragmentsDoNot()
    {
        AsteroidController a = Asteroid(5, 5), b = Asteroid(6, 5);
        a.SetVelocity(1, new Vector3(0, 0, 1));
        b.SetVelocity(1, new Vector3(0, 0, 1));
        Run(1);
        Assert.Equal(2, a.GetComponent<Health>().hitPoints);
        Assert.True(a.GetComponent<Rigidbody>().velocity.x < 0 && b.GetComponent<Rigidbody>().velocity.x > 0);
        Asteroid(-5, -5).GetComponent<Health>().hitPoints = 0;
        Run(1);
        Assert.Equal(4, Count<AsteroidController>());
        AsteroidController fragment = Object.FindObjectsOfType<AsteroidController>().First(f => !f.hitOtherAsteriods);
        fragment.transform.position = b.transform.position + new Vector3(0.5f, 0, 0);
        Run(2);
        Assert.Equal(1, b.GetComponent<Health>().hitPoints);
        Assert.Equal(1, fragment.GetComponent<Health>().hitPoints);
    }

    [Fact]
    public void AsteroidAndEnemyDieOnPlanetWhichLosesHitPointEach()
    {
        Asteroid(2, 0);
        Enemy(1, -1.9f, 0);
        Run(2);
        Assert.Equal(0, Count<EnemyController>());
        Assert.Equal(2, Count<AsteroidController>());
        Assert.Equal(8, Planet.GetComponent<Health>().hitPoints);
    }

    [Fact]
    public void EnemiesAppearOnRingWithTargetsByType()
    {
        EnemySpawner spawner = Find<EnemySpawner>();
        EnemyController[] types = spawner.spawner;
        foreach (int type in new[] { 0, 1 })
        {
            spawner.spawner = new[] { types[type] };
            Run(301);
            EnemyController enemy = Object.FindObjectsOfType<EnemyController>()[type];
            Assert.Equal(spawner.spawnRadius, enemy.transform.position.magnitude, 0);
            Assert.Same(type == 0 ? Ship : Planet, enemy.target);
        }
    }

    [Fact]
    public void ChaserSpawnedWithoutShipStaysPut()
    {
        EnemySpawner spawner = Find<EnemySpawner>();
        spawner.spawner = new[] { spawner.spawner[0] };
        spawner.spawnRate = 0;
        Object.Destroy(Ship.gameObject);
        Run(2);
        Vector3 at = Find<EnemyController>().transform.position;
        spawner.spawnRate = 100;
        Run(30);
        Assert.Equal(at.x, Find<EnemyController>().transform.position.x);
    }

    [Fact]
    public void ChasersCloseInAndSpirallersCircleIn()
    {
        Transform chaser = Enemy(0, 0, 5).transform, spiraller = Enemy(1, 8, 0).transform;
        chaser.GetComponent<EnemyController>().target = Ship;
        spiraller.GetComponent<EnemyController>().target = Planet;
        Run(60);
        Assert.Equal(10 - 1.5f, (chaser.position - Ship.position).magnitude, 1);
        Assert.InRange(spiraller.position.magnitude, 7, 7.9f);
        Assert.True(spiraller.position.z < -3);
    }

    [Fact]
    public void DeathSendsOnDeathLeavesScaledExplosionThatEndsAfterPlaying()
    {
        Health enemy = Enemy(0, 3, 3).GetComponent<Health>();
        bool told = false;
        enemy.OnDeath += () => told = true;
        enemy.scale = 2;
        enemy.hitPoints = 0;
        Run(1);
        Assert.True(told);
        Assert.Equal(0, Count<EnemyController>());
        Transform explosion = Find<SpriteController>().transform;
        Assert.Equal(3, explosion.position.x);
        Assert.Equal(2, explosion.localScale.x);
        Run(31);
        Assert.Equal(0, Count<SpriteController>());
    }

    [Fact]
    public void PlanetSpinsAndShipCostsItNothing()
    {
        Run(60);
        Assert.InRange(Planet.localRotation.eulerAngles.z, 10, 10.2f);
        Ship.position = new Vector3(0, 0, -1.5f);
        Run(2);
        Assert.Null(Ship);
        Assert.Equal(10, Planet.GetComponent<Health>().hitPoints);
    }

    [Fact]
    public void CameraFollowsBetweenPlanetAndShipOrPlanetAlone()
    {
        Run(120);
        Assert.Equal(-4, CameraAt.z, 2);
        Object.Destroy(Ship.gameObject);
        Run(50);
        Assert.InRange(CameraAt.z, -0.1f, 0);
    }

    [Fact]
    public void LostShipCostsOneLifeAndReturns()
    {
        Object.Destroy(Ship.gameObject);
        Run(50);
        Assert.Equal(2, Manager.lives);
        Assert.Null(Ship);
        Run(20);
        Assert.Equal(-5, Ship.position.z);
        Assert.Equal(2, Manager.lives);
    }

    [Fact]
    public void GameEndsWithoutLivesOrPlanetAndNoShipReturns()
    {
        Manager.lives = 1;
        Object.Destroy(Ship.gameObject);
        Run(120);
        Assert.True(Manager.endScreenUI.isActiveAndEnabled);
        Assert.Null(Ship);
        SceneManager.LoadScene("GameScene");
        Run(1);
        Planet.GetComponent<Health>().hitPoints = 0;
        Run(2);
        Assert.True(Manager.endScreenUI.isActiveAndEnabled);
    }

    [Fact]
    public void EndScreenButtonsRestartAndQuit()
    {
        Planet.GetComponent<Health>().hitPoints = 0;
        Run(2);
        Manager.RunScene();
        Run(1);
        Assert.Equal(10, Planet.GetComponent<Health>().hitPoints);
        Assert.False(Manager.endScreenUI.isActiveAndEnabled);
        Manager.QuitGame();
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
    }

    [Fact]
    public void SceneViewDrawsRingsSpawnPointRaysAndShootPoint()
    {
        Asteroid(5, 5);
        Engine.DrawGizmos();
        Assert.Equal(51 + 21 + 21 + 51 + 1 + 51, Gizmos.lines.Count);
        Assert.Single(Gizmos.rays);
        Assert.Equal(2, Gizmos.spheres.Count);
    }
}
