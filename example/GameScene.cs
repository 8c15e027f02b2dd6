/*
 * Creates the scene in code: an active camera, home planet, game manager and asteroid and enemy
 * spawners, plus inactive prefab objects that serve only as templates handed to those components.
 * Steps run in dependency order: each Health gets the explosion's SpriteController, the Shooter
 * gets the bullet prefab, the manager gets the planet and ship, and the large asteroid gets the
 * fragment. Small helpers attach colliders and health, so each template is set up in one call.
 */
using UnityEngine;

// GameScene as the scene and its prefabs hold it; a prefab is an inactive object.
public static class GameScene
{
    public static void Build()
    {
        GameObject explosion = Prefab();
        explosion.AddComponent<Animator>().length = 0.5f;
        SpriteController sprite = explosion.AddComponent<SpriteController>();

        // Raised 20 units and pitched 90 degrees about x, which turns its forward axis from +z to
        // straight down onto the x-z plane.
        var camera = new GameObject();
        camera.transform.localPosition = new Vector3(0, 20, 0);
        camera.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        camera.AddComponent<Camera>().orthographicSize = 10;
        camera.AddComponent<CameraController>().speed = 5;

        var planet = new GameObject();
        Planet homePlanet = planet.AddComponent<Planet>();
        // Scale 3 is twice the 1.5 collider radius set two lines down, the same diameter rule
        // Asteroid uses.
        AddHealth(planet, 10, sprite).scale = 3;
        planet.AddComponent<PlanetSpin>().speed = 10;
        AddSphere(planet, 1.5f, false);

        GameObject bullet = Prefab();
        bullet.AddComponent<Bullet>().speed = 15;
        bullet.GetComponent<Bullet>().lifeTime = 2;
        AddSphere(bullet, 0.1f, true);

        GameObject ship = Prefab();
        ship.AddComponent<Rigidbody>().drag = 1;
        AddSphere(ship, 0.5f, true);
        PlayerController player = ship.AddComponent<PlayerController>();
        player.speed = 3;
        player.rotationSpeed = 5;
        Shooter shooter = ship.AddComponent<Shooter>();
        shooter.bullet = bullet;
        shooter.shootPoint = new GameObject().transform;
        // Parented before localPosition is set, so the 0.8 offset runs along the ship's own z axis
        // rather than the world's.
        shooter.shootPoint.SetParent(ship.transform);
        shooter.shootPoint.localPosition = new Vector3(0, 0, 0.8f);

        GameManager manager = new GameObject().AddComponent<GameManager>();
        manager.homePlanet = homePlanet;
        manager.playerShip = player;
        manager.spawnPoint = new Vector3(0, 0, -5);
        manager.startScreenUI = new GameObject().AddComponent<Canvas>();
        manager.startScreenUI.gameObject.AddComponent<CanvasGroup>();
        // Alpha rises from 0 to 1 over the first second, holds at 1 until 3, then falls linearly
        // to -0.1 at 4, crossing 0 at about 3.91 (3 + 1/1.1).
        manager.startScreenAlpha = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(3, 1), new Keyframe(4, -0.1f));
        manager.endScreenUI = new GameObject().AddComponent<Canvas>();
        manager.playRadius = 8;

        AsteroidSpawner asteroids = new GameObject().AddComponent<AsteroidSpawner>();
        // The fragment (radius 0.3, 1 hit point) gets an empty spawnOnDeath; the spawned asteroid
        // (radius 0.6, 3 hit points) lists it twice.
        AsteroidController fragment = Asteroid(0.3f, 1, sprite);
        asteroids.spawner = Asteroid(0.6f, 3, sprite, fragment, fragment);
        asteroids.spawnRate = asteroids.speed = 2;
        asteroids.target = planet.transform;

        EnemySpawner enemies = new GameObject().AddComponent<EnemySpawner>();
        enemies.spawner = new[] { Enemy(EnemyType.Chase, sprite), Enemy(EnemyType.SpiralMove, sprite) };
        enemies.spawner[0].forwardSpeed = 1.5f;
        enemies.spawnRate = 5;
    }

    /// <summary>
    /// Deactivated at once so that, being inactive, the template gets no Update and isn't found by
    /// FindObjectsOfType.
    /// </summary>
    static GameObject Prefab()
    {
        var prefab = new GameObject();
        prefab.SetActive(false);
        return prefab;
    }

    static Health AddHealth(GameObject g, int hitPoints, SpriteController explosion)
    {
        Health health = g.AddComponent<Health>();
        health.hitPoints = hitPoints;
        health.explosionSprite = explosion;
        return health;
    }

    static void AddSphere(GameObject g, float radius, bool trigger)
    {
        SphereCollider sphere = g.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
    }

    static AsteroidController Asteroid(float radius, int hitPoints, SpriteController explosion, params AsteroidController[] spawnOnDeath)
    {
        GameObject g = Prefab();
        g.AddComponent<Rigidbody>();
        AddSphere(g, radius, false);
        AddHealth(g, hitPoints, explosion).scale = radius * 2;
        AsteroidController asteroid = g.AddComponent<AsteroidController>();
        asteroid.spawnOnDeath = spawnOnDeath;
        return asteroid;
    }

    static EnemyController Enemy(EnemyType type, SpriteController explosion)
    {
        GameObject g = Prefab();
        AddSphere(g, 0.5f, false);
        AddHealth(g, 2, explosion);
        EnemyController enemy = g.AddComponent<EnemyController>();
        enemy.type = type;
        return enemy;
    }
}
