/*
 * Tests the scene end to end by driving Input and stepping 1/60 s frames, then checking positions,
 * counts, hit points and UI state. xUnit builds a new GameTests for each test, so the constructor
 * reloads the scene, seeds Random with 7 for repeatable spawns, releases all input with the cursor
 * at screen centre, and runs one frame so every Start has run. Parallel runs are turned off
 * because the engine, input and scene list are static. The helpers find only active objects, and
 * Spawn copies a spawner's prefab straight into play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays GameScene, as example/ builds it, from its first frame.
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
    static Health Health(Component c) => c.GetComponent<Health>();
    static GameManager Manager => Find<GameManager>();
    static Transform Ship => Find<PlayerController>()?.transform;
    static Transform Planet => Find<Planet>().transform;
    static float CameraZ => Camera.main.transform.position.z;
    static T Spawn<T>(T prefab, float x, float z) where T : Object => Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity);
    static AsteroidController Asteroid(float x, float z) => Spawn(Find<AsteroidSpawner>().spawner, x, z);
    static EnemyController Enemy(int type, float x, float z) => Spawn(Find<EnemySpawner>().spawner[type], x, z);

    [Fact]
    public void StartSpawnsShipAimsCameraAndDrawsPlayRing()
    {
        Assert.Equal(-5, Ship.position.z);
        Assert.Same(Planet, Camera.main.GetComponent<CameraController>().mainTarget);
        LineRenderer ring = Manager.GetComponent<LineRenderer>();
        // Expects 51 ring points, with point 50 at the playRadius of 8 from the origin.
        Assert.Equal(51, ring.positionCount);
        Assert.Equal(Manager.playRadius, ring.GetPosition(50).magnitude, 3);
        Assert.False(Manager.endScreenUI.isActiveAndEnabled);
    }

    [Fact]
    public void StartScreenFollowsCurveThenHides()
    {
        // 30 frames in, half a second, the curve's first segment reads 0.5; 210 frames (3.5 s) in
        // it still shows, and 270 frames (4.5 s) in, past the zero at about 3.91 s, it is expected
        // hidden.
        Run(29);
        Assert.Equal(0.5f, Manager.startScreenUI.GetComponent<CanvasGroup>().alpha, 2);
        Run(180);
        Assert.True(Manager.startScreenUI.isActiveAndEnabled);
        Run(60);
        Assert.False(Manager.startScreenUI.isActiveAndEnabled);
    }

    [Fact]
    public void KeysPushShipLaterKeyWinsAndPlayRadiusPushesBack()
    {
        Input.held.UnionWith(new[] { KeyCode.D, KeyCode.W, KeyCode.S });
        Run(20);
        Assert.True(Ship.position.x > 0.1f && Ship.position.z < -5.1f);
        Input.held.Clear();
        // Placed at x = 9, one unit outside the radius of 8; ten frames later its x velocity
        // should be below -5, heading back toward the centre.
        Ship.position = new Vector3(Manager.playRadius + 1, 0, 0);
        Run(10);
        Assert.True(Ship.GetComponent<Rigidbody>().velocity.x < -5);
    }

    [Fact]
    public void ShipTurnsTowardCursor()
    {
        Input.mousePosition = new Vector3(800, 300, 0);
        Run(60);
        // A yaw near 90 degrees means forward near +x, toward the cursor on the screen's right
        // edge.
        Assert.InRange(Ship.rotation.eulerAngles.y, 80, 90);
    }

    [Theory]
    [InlineData(true, 2)]
    [InlineData(false, 1)]
    public void FiringWaitsForShootRateAndReleaseRefillsOnlyWithRapidFire(bool rapidFire, int bullets)
    {
        Ship.GetComponent<Shooter>().rapidFire = rapidFire;
        // Bottom centre of the screen: with orthographicSize 10 each pixel is 20/600 units, so the
        // aim point lies 10 units toward -z from the camera.
        Input.mousePosition = new Vector3(400, 0, 0);
        Run(20);
        Input.mouseHeld = true;
        Run(10);
        Assert.Equal(1, Count<Bullet>());
        Input.mouseHeld = false;
        Run(1);
        Input.mouseHeld = true;
        Run(1);
        // One bullet is expected after 10 held frames; after one released frame and one held
        // frame, rapid fire should add a second and plain fire none.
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
        // x > 25 at speed 15 means more than 1.67 s of flight, and z = -4.2 is the shoot point,
        // 0.8 ahead of the ship's -5; 20 frames later the 2 s lifeTime is over.
        Assert.True(bullet.position.x > 25 && bullet.position.z == -4.2f);
        Run(20);
        Assert.Equal(0, Count<Bullet>());
    }

    [Fact]
    public void BulletsCostWhatTheyHitOneHitPointButNotThePlanet()
    {
        Health enemy = Health(Enemy(0, 0, -3));
        Input.mouseHeld = true;
        Run(20);
        Assert.Equal(1, enemy.hitPoints);
        Object.Destroy(enemy.gameObject);
        Run(15);
        Input.mouseHeld = false;
        Run(15);
        Assert.True(Health(Planet).hitPoints == 10 && Count<Bullet>() == 0);
    }

    [Fact]
    public void AsteroidsAppearOnSpawnRingAimedNearPlanetButNotWithoutTarget()
    {
        Find<AsteroidSpawner>().target = null;
        Run(180);
        Find<AsteroidSpawner>().target = Planet;
        Run(1);
        Assert.Equal(0, Count<AsteroidController>());
        Run(120);
        Transform asteroid = Find<AsteroidController>().transform;
        Assert.Equal(10, asteroid.position.magnitude, 1);
        // The new asteroid should be 10 units from the origin, moving within about 8 degrees (cos
        // 0.99) of straight at it.
        Assert.True(Vector3.Dot(asteroid.GetComponent<Rigidbody>().velocity.normalized, -asteroid.position.normalized) > 0.99f);
    }

    [Fact]
    public void AsteroidsBounceAndLoseHitPointButFragmentsDoNot()
    {
        // Radius 0.6 each, so centres 1 apart overlap (1 < 1.2): a should drop from 3 hit points
        // to 2, and the two should part along x.
        AsteroidController a = Asteroid(5, 5), b = Asteroid(6, 5);
        a.SetVelocity(1, new Vector3(0, 0, 1));
        b.SetVelocity(1, new Vector3(0, 0, 1));
        Run(1);
        Assert.Equal(2, Health(a).hitPoints);
        Assert.True(a.GetComponent<Rigidbody>().velocity.x < 0 && b.GetComponent<Rigidbody>().velocity.x > 0);
        Health(Asteroid(-5, -5)).hitPoints = 0;
        Run(1);
        // The fragment is the asteroid whose hitOtherAsteriods is false; moved 0.5 from b, inside
        // 0.3 + 0.6, it should take b to 1 hit point and keep its own 1.
        AsteroidController fragment = Object.FindObjectsOfType<AsteroidController>().First(f => !f.hitOtherAsteriods);
        fragment.transform.position = b.transform.position + new Vector3(0.5f, 0, 0);
        Run(2);
        Assert.True(Health(b).hitPoints == 1 && Health(fragment).hitPoints == 1);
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
            // Each type in turn spawns alone over 301 frames; the type-th active enemy should sit
            // on the spawn ring, a chaser aimed at the ship and a spiraller at the planet.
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
        Transform chaser = Find<EnemyController>().transform;
        Vector3 at = chaser.position;
        Run(30);
        Assert.Equal(at.x, chaser.position.x);
    }

    [Fact]
    public void ChasersCloseInAndSpirallersCircleIn()
    {
        Transform chaser = Enemy(0, 0, 5).transform, spiraller = Enemy(1, 8, 0).transform;
        Find<EnemyController>().target = Ship;
        spiraller.GetComponent<EnemyController>().target = Planet;
        Run(60);
        // Chaser and ship start 10 apart on z, and one second at forwardSpeed 1.5 leaves 8.5; the
        // spiraller starts 8 from the planet and should end between 7 and 7.9, past z = -3.
        Assert.Equal(10 - 1.5f, (chaser.position - Ship.position).magnitude, 1);
        Assert.True(spiraller.position.magnitude is > 7 and < 7.9f && spiraller.position.z < -3);
    }

    [Fact]
    public void DeathSendsOnDeathLeavesScaledExplosionThatEndsAfterPlaying()
    {
        Health enemy = Health(Enemy(0, 3, 3));
        bool told = false;
        enemy.OnDeath += () => told = true;
        enemy.scale = 2;
        enemy.hitPoints = 0;
        Run(1);
        Assert.True(told && Count<EnemyController>() == 0);
        Transform explosion = Find<SpriteController>().transform;
        // The explosion should appear at the enemy's x of 3 with scale 2, and 31 frames (about
        // 0.52 s) outlast the Animator's 0.5 s.
        Assert.True(explosion.position.x == 3 && explosion.localScale.x == 2);
        Run(31);
        Assert.Equal(0, Count<SpriteController>());
    }

    [Fact]
    public void PlanetSpinsAndLosesHitPointToAllButShipWhileAsteroidsAndEnemiesDieOnIt()
    {
        Asteroid(2, 0);
        Enemy(1, -1.9f, 0);
        // All three touch the planet's 1.5 sphere: the asteroid at 2 (< 2.1), the enemy at 1.9 (<
        // 2.0) and the ship at 1.5 (< 2.0).
        Ship.position = new Vector3(0, 0, -1.5f);
        Run(59);
        Assert.InRange(Planet.localRotation.eulerAngles.z, 9.9f, 10.1f);
        Assert.True(Ship == null && Count<EnemyController>() == 0);
        Assert.Equal(6 + Count<AsteroidController>(), Health(Planet).hitPoints);
    }

    [Fact]
    public void CameraFollowsBetweenPlanetAndShipOrPlanetAlone()
    {
        Run(120);
        Assert.Equal(-4, CameraZ, 2);
        Object.Destroy(Ship.gameObject);
        Run(50);
        Assert.InRange(CameraZ, -0.1f, 0);
    }

    [Fact]
    public void LostShipCostsOneLifeAndReturnsUntilGameEnds()
    {
        Object.Destroy(Ship.gameObject);
        Run(50);
        // A lost ship should cost a life and return at z = -5 between 50 and 70 frames later; at
        // one life, losing it should end the game with no ship back.
        Assert.True(Manager.lives == 2 && Ship == null);
        Run(20);
        Assert.True(Manager.lives == 2 && Ship.position.z == -5);
        Manager.lives = 1;
        Object.Destroy(Ship.gameObject);
        Run(120);
        Assert.True(Manager.endScreenUI.isActiveAndEnabled && Ship == null);
    }

    [Fact]
    public void GameEndsWithoutPlanetAndEndScreenRestartsAndQuits()
    {
        Health(Planet).hitPoints = 0;
        Run(2);
        // Zero planet hit points should show the end screen within two frames; RunScene reloads
        // with the planet at 10, and QuitGame sets quitRequested.
        Assert.True(Manager.endScreenUI.isActiveAndEnabled);
        Manager.RunScene();
        Run(1);
        Assert.False(Manager.endScreenUI.isActiveAndEnabled);
        Assert.Equal(10, Health(Planet).hitPoints);
        Manager.QuitGame();
        Assert.True(Application.quitRequested);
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
