/*
 * Tests combat in Level01 with the level's timeline switched off, so each test places its own
 * satellites and spawns its own aliens, asteroids and hazards. Each test then runs for set times
 * and checks health, money, positions and which objects still exist. xUnit builds a new instance
 * for each test, so the constructor's level setup and the kept Wave1 wavelet are fresh every time.
 * Target gives an alien that neither moves nor fires, so range and damage are measured against a
 * fixed point.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Weapons, support stations, waves and navigators, and hazards.</summary>
public class CombatTests : HostTest
{
    private readonly Wavelet wavelet;

    public CombatTests()
    {
        StartToMainMenu();
        EnterLevel("Level01");
        wavelet = GameObject.Find("Timeline/Wormhole/Wave1").GetComponent<Wavelet>();
        GameObject.Find("Timeline").SetActiveRecursively(false);
    }

    /// <summary>An alien that holds still at the position.</summary>
    private static Alien Target(GameObject prefab, Vector3 position)
    {
        Alien alien = Spawn<Alien>(prefab, position);
        Object.Destroy(alien.GetComponent<AlienNavigator>());
        Object.Destroy(alien.GetComponent<WeaponController>());
        return alien;
    }

    [Theory]
    [InlineData("Gun")]
    [InlineData("Cannon")]
    [InlineData("SpaceRay")]
    [InlineData("Sweeper")]
    public void EachWeaponKillsAnAlienInRangeAndTheBountyIsPaid(string weapon)
    {
        // The weapon name picks a static field of Prefabs by reflection; for a name with no such
        // field, GetField returns null and the call throws.
        Place((Satellite)typeof(Prefabs).GetField(weapon).GetValue(null), "orbit1/slot0");
        // The near drone is 5 from the origin and the far one 15. Only the near kill is expected,
        // which gives 310 money and one counted kill.
        Alien alien = Target(Prefabs.Drone, new Vector3(4, 0, 3));
        Alien farAway = Target(Prefabs.Drone, new Vector3(-15, 0, 0));
        Run(12);
        Assert.False(alien);
        Assert.True(farAway);
        Assert.Equal(310f, Session.Money);
        Assert.Equal(1, StatisticsCollector.Instance.GetLevelStatistics().enemiesDestroyed);
    }

    [Fact]
    public void ADirectProjectileFliesStraightAtItsSpeed()
    {
        Alien alien = Target(Prefabs.Drone, new Vector3(9, 0, 0));
        // The bullet starts 6 short of the drone. Being past x = 5 after Run(0.2f) means it
        // covered more than 2 units in that span.
        Projectile bullet = Spawn<Projectile>(Prefabs.Bullet, new Vector3(3, 0, 0));
        bullet.targetingMode = Projectile.TargetingMode.direct;
        bullet.SetTarget(alien.gameObject);
        bullet.SendMessage("SetDamage", Prefabs.Damage(5, 0));
        Run(0.2f);
        Assert.True(bullet.transform.position.x > 5, "bullet at " + bullet.transform.position);
        Run(0.5f);
        Assert.False(bullet);
        // An untouched drone has 20 health, as the beam test asserts, so any lower value shows the
        // hit landed.
        Assert.True(alien.Health < 20f);
    }

    [Fact]
    public void ABeamLinkDamagesWhatCrossesTheBeamBetweenTwoLinks()
    {
        Place(Prefabs.BeamLink, "orbit1/slot0");
        Place(Prefabs.BeamLink, "orbit1/slot1");
        // The drone beside the origin is expected to die, while the one at z = 3 keeps all of its
        // 20 health.
        Alien between = Target(Prefabs.Drone, new Vector3(0, 0, 0.1f));
        Alien aside = Target(Prefabs.Drone, new Vector3(0, 0, 3));
        Run(3);
        Assert.False(between);
        Assert.True(aside);
        Assert.Equal(20f, aside.Health);
    }

    [Fact]
    public void TheRepairStationHealsADamagedSatelliteInRange()
    {
        Satellite gun = Place(Prefabs.Gun, "orbit1/slot0");
        Place(Prefabs.Repair, "orbit2/slot0");
        Engine.Frame();
        gun.ApplyTypedDamage(Prefabs.Damage(50, 0));
        float damaged = gun.Health;
        Run(3);
        Assert.True(damaged < 100f && gun.Health > damaged);
    }

    [Fact]
    public void AreaStationsShieldSatellitesSlowAliensAndExtendRanges()
    {
        Satellite gun = Place(Prefabs.Gun, "orbit1/slot0");
        Place(Prefabs.Shield, "orbit2/slot0");
        Place(Prefabs.Radar, "orbit1/slot1");
        Satellite webber = Place(Prefabs.Webber, "orbit2/slot1");
        Alien alien = Spawn<Alien>(Prefabs.Drone, webber.transform.position + new Vector3(0, 0, 1));
        // Only the weapon is removed; the navigator stays, because the webber's slowing is read
        // from its SpeedFactor.
        Object.Destroy(alien.GetComponent<WeaponController>());
        Run(1);

        gun.ApplyTypedDamage(Prefabs.Damage(20, 0));
        // Losing less than 15 of the 20 damage shows the shield took part of the hit. 10 is the
        // gun's range as extended by the radar, and 0.5 is the webber's slowing.
        Assert.True(gun.Health > 85f, "health " + gun.Health);
        Assert.Equal(10f, gun.GetComponent<Weapon>().CurrentRange);
        Assert.Equal(0.5f, alien.GetComponent<AlienNavigator>().SpeedFactor);
    }

    [Fact]
    public void TheWormholeOpensAndItsWaveletsSpawnAlongThePath()
    {
        GameObject timeline = GameObject.Find("Timeline");
        // Find skips inactive objects, so the Timeline the constructor switched off is not found;
        // the level is then loaded again.
        Assert.Null(timeline);
        GameObject.Find("Level").transform.parent = null;
        Application.LoadLevel("Level1");
        Engine.Frame();
        // Nothing spawns in the first 1.5, one drone appears by 2.5 and heads towards negative x,
        // and five aliens, one of them a mothership, are present by 7.5.
        Run(1.5f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Alien"));
        Run(1);
        GameObject first = GameObject.FindGameObjectsWithTag("Alien").Single();
        Assert.Equal("GorgDrone(Clone)", first.name);
        Vector3 start = first.transform.position;
        Run(1);
        Assert.True(first.transform.position.x < start.x);
        Assert.True(GameObject.Find("Paths/Path1").GetComponent<LineRenderer>());
        Run(4);
        Assert.Equal(new[] { "GorgDrone(Clone)", "GorgDrone(Clone)", "GorgDrone(Clone)", "GorgDrone(Clone)", "GorgMothership(Clone)" }, GameObject.FindGameObjectsWithTag("Alien").Select(a => a.name).OrderBy(n => n));
    }

    [Fact]
    public void AKamikazeBlowsUpOnTheHabitat()
    {
        Habitat habitat = MainGameLogic.FindGameLogic().GetHabitat();
        Alien kamikaze = Spawn<Alien>(Prefabs.Kamikazoid, new Vector3(1, 0, 0));
        Run(2);
        Assert.False(kamikaze);
        // The habitat's starting health is 200, the same figure the asteroid test subtracts from.
        Assert.True(habitat.Health < 200f);
    }

    [Fact]
    public void ABreederSpawnsItsParasitesOnItsPathWhenKilled()
    {
        wavelet.CustomSpawn(Prefabs.Breeder, 1);
        Engine.Frame();
        Alien breeder = GameObject.FindGameObjectsWithTag("Alien").Single().GetComponent<Alien>();
        // 100 damage kills the breeder. Two frames later its two parasites are the only aliens
        // left, each tied to the breeder's wavelet.
        breeder.ApplyTypedDamage(Prefabs.Damage(100, 0));
        Engine.Frame();
        Engine.Frame();
        AlienNavigator[] parasites = GameObject.FindGameObjectsWithTag("Alien").Select(a => a.GetComponent<AlienNavigator>()).ToArray();
        Assert.Equal(2, parasites.Length);
        Assert.All(parasites, p => Assert.Equal(wavelet, p.hostWavelet));
    }

    [Fact]
    public void AnAbductorAndALancerGoForTheHabitat()
    {
        Habitat habitat = MainGameLogic.FindGameLogic().GetHabitat();
        Alien lancer = Spawn<Alien>(Prefabs.Lancer, new Vector3(8, 0, 0));
        // The lancer loses its weapon but keeps its navigator, so only its approach is tested: it
        // must be within 2 of the origin after 6.
        Object.Destroy(lancer.GetComponent<WeaponController>());
        wavelet.CustomSpawn(Prefabs.Abductor, 2.5f);
        Run(6);
        Assert.True(Vector3.Distance(lancer.transform.position, Vector3.zero) < 2, "lancer at " + lancer.transform.position);
        Assert.True(habitat.Health < 200f);
    }

    [Fact]
    public void AnAsteroidHitsTheHabitatAndRadiationWearsSatellitesDown()
    {
        Habitat habitat = MainGameLogic.FindGameLogic().GetHabitat();
        Satellite generator = Place(Prefabs.Generator, "orbit2/slot0");
        Asteroid asteroid = Spawn<Asteroid>(Prefabs.Asteroid, new Vector3(0, 0, -10));
        // Moving at 5 per unit of time from z = -10, the asteroid reaches the origin in 2, inside
        // the run of 3.
        asteroid.SetVelocity(new Vector3(0, 0, 5), 90);
        Engine.Build(() => Kit.Add<RadiationModifier>(new GameObject("Radiation"), "damage", Prefabs.Damage(1, 0)));
        Run(3);
        Assert.False(asteroid);
        // 25 scaled by 0.9 is 22.5, so the habitat should read 177.5, compared to three decimals.
        Assert.Equal(200f - 25f * 0.9f, habitat.Health, 3);
        Assert.True(generator.Health < 100f);
    }

    [Fact]
    public void SpawnersSendHazardsAndTheSunLanceBurnsWhatItPoints()
    {
        Satellite generator = Place(Prefabs.Generator, "orbit1/slot0");
        Engine.Build(() =>
        {
            Kit.Add<AsteroidSpawner>(new GameObject("Spawner"), "hazardPrefab", Prefabs.Asteroid, "spawnInterval", 0.5f);
            Kit.Add<HazardSpawner>(new GameObject("Hazards"), "hazardPrefab", Prefabs.Asteroid, "spawnInterval", 0.5f);
            GameObject lancer = new GameObject("SunLancer");
            lancer.transform.position = new Vector3(10, 0, 0);
            GameObject turret = Kit.Obj("Turret", lancer);
            turret.transform.localPosition = Vector3.zero;
            turret.AddComponent<SunLanceHost>();
            // The turret is aimed at the generator so that the lance's burn can reach it.
            turret.transform.LookAt(generator.transform.position);
            Kit.Add<SunLance>(lancer, "damage", Prefabs.Damage(0, 20), "range", 10f, "soundEffect", Kit.Sound(lancer, "lance"));
        });
        // The run of 1.2 covers two 0.5 intervals and two spawners are running, so at least two
        // asteroids are expected.
        Run(1.2f);
        Assert.True(GameObject.FindGameObjectsWithTag("Asteroid").Length >= 2);
        Assert.True(generator.Health < 100f);
    }

}
