using UnityEngine;
using static Kit;

/// <summary>
/// The game's prefabs, built as the scenes would hold them: satellites, aliens, projectiles,
/// hazards and the GUI pieces the scripts instantiate. Each is kept out of the scene; only copies run.
/// </summary>
public static class Prefabs
{
    public static Satellite Generator, Research, Gun, Cannon, SpaceRay, BeamLink, Sweeper, Repair, Shield, Webber, Radar, Bomb;
    public static GameObject Drone, Saucer, Kamikazoid, Abductor, Breeder, Parasite, Lancer, Mothership, Asteroid, SunLancer, Bullet, AlienBullet;
    public static GameObject ListItem, LockedListItem, ChallengePanel, SatelliteScroller;

    public static void Create()
    {
        ListItem = ListButton("LevelListItem");
        LockedListItem = ListButton("LockedLevelListItem");
        ChallengePanel = Prefab("ChallengePanel");
        Add<UIPanel>(ChallengePanel);
        GameObject challengeList = Obj("ChallengeList", ChallengePanel);
        challengeList.AddComponent<UIScrollList>();
        challengeList.AddComponent<ChallengeLevelScrollerControls>();
        SatelliteScroller = Prefab("SatelliteScroller");
        SatelliteScroller.AddComponent<UIScrollList>();

        Bullet = Projectile("Bullet", "SatelliteProjectile");
        AlienBullet = Projectile("AlienBullet", "AlienProjectile");

        Generator = Satellite<GeneratorStation>("SolarGenerator", "ListButtonGeneratorSolar", 80, "moneyIncreasePerUpdate", 20, "moneyGenerateTimeStep", 2f);
        Research = Satellite<ResearchStation>("ResearchStationLevel1", "ListButtonResearchStation1", 60, "researchPointGenerateTimeStep", 1f);

        Satellite gunLevel2 = Satellite<WeaponSatellite>("ChainGunLevel2", "ListButtonChainGun", 100, "rank", 2);
        HitScan(gunLevel2, 20);
        Gun = Satellite<WeaponSatellite>("ChainGunLevel1", "ListButtonChainGun", 100, "upgradedSatellitePrefab", gunLevel2.gameObject, "upgradePrice", 50);
        HitScan(Gun, 10);

        Cannon = Satellite<WeaponSatellite>("CannonLevel1", "ListButtonCannon", 100);
        Obj("ShootingPivot", Cannon.gameObject).transform.localPosition = new Vector3(0, 0.5f, 0);
        Controller(Cannon.gameObject, Sounds(Add<ProjectileShooter>(Obj("Weapon", Cannon.gameObject), "projectile", Bullet, "shootingPivotHost", Cannon.gameObject,
            "damage", Damage(15, 0), "range", 8f, "minimumRange", 0.5f)), true);

        SpaceRay = Satellite<WeaponSatellite>("SpaceRayLevel1", "ListButtonSpaceRay", 100);
        RayRenderer(SpaceRay.gameObject);
        Controller(SpaceRay.gameObject, Sounds(Add<RayShooter>(SpaceRay.gameObject, "damage", Damage(0, 30), "range", 6f, "minimumRange", 0.1f,
            "raySound", Sound(SpaceRay.gameObject, "raySound", 1, true))), true);

        BeamLink = Satellite<WeaponSatellite>("BeamLinkLevel1", "ListButtonBeamLink", 100);
        RayRenderer(BeamLink.gameObject);
        Sounds(Add<BeamLinkRay>(BeamLink.gameObject, "damage", Damage(0, 40), "range", 10f, "minimumRange", 0.1f,
            "beamLinkActiveSound", Sound(BeamLink.gameObject, "beamLinkActiveSound", 1, true)));

        Sweeper = Satellite<WeaponSatellite>("SweeperLevel1", "ListButtonSweeper", 100);
        Obj("Turret", Sweeper.gameObject).AddComponent<ControllableWeaponTurret>();
        Sounds(Add<SweeperRay>(Sweeper.gameObject, "damage", Damage(0, 300), "range", 6f, "minimumRange", 0.1f, "sweeperRayRenderer", RayRenderer(Sweeper.gameObject)));

        Repair = Satellite<RepairStation>("RepairStationLevel1", "ListButtonRepairStation", 100, "range", 6f, "healAmount", 5f);
        RayRenderer(Repair.gameObject);
        Shield = Satellite<ShieldStation>("ShieldStationLevel1", "ListButtonShieldStation", 100);
        Area(Shield, "affectSatellites", true, "DamageFactorInArea", 0.5f);
        Webber = Satellite<global::Webber>("WebberLevel1", "ListButtonWebber", 100, "soundEffect", Sound(null, "webberSound", 1, true));
        Area(Webber, "affectAliens", true, "MovementSpeedFactorInArea", 0.5f);
        Radar = Satellite<RadarStation>("RadarLevel1", "ListButtonRadar", 100);
        Area(Radar, "affectSatellites", true, "WeaponRangeBonusInArea", 2f);

        GameObject blast = Prefab("ElectroBlast");
        Sounds(Add<AreaOfEffect>(blast, "range", 6f, "duration", 0.5f, "affectAliens", true, "affectThisObject", false,
            "areaOfEffectParameters", AreaParameters("damagePerSecondInArea", Damage(0, 200))));
        Bomb = Satellite<BombSatellite>("ElectroBomb", "ListButtonElectroBomb", 50, "detonationPrefab", blast, "instantExplosion", false);

        Drone = Alien("GorgDrone", global::Alien.Race.Gorg, 20, 10);
        AlienGun(Drone, 5);
        Saucer = Alien("GorgSaucer", global::Alien.Race.Gorg, 40, 25);
        AlienGun(Saucer, 10);
        Kamikazoid = Alien("SundroidKamikazoid", global::Alien.Race.Sundroid, 20, 15);
        Sounds(Add<Kamikaze>(Kamikazoid, "damageToHabitat", Damage(30, 0), "detonationEffect", Prefab("KamikazeBlast"), "detonationRange", 2f,
            "attackToHabitat", Kamikazoid.AddComponent<Animation>(), "attackAnimationName", "Attack"));
        Parasite = Alien("BrainParasite", global::Alien.Race.Brain, 10, 5);
        Breeder = Alien("BrainBreeder", global::Alien.Race.Brain, 20, 10);
        Add<SpawnerOnDestruct>(Breeder, "spawnParams", new[] { SpawnParameters(Parasite, 0), SpawnParameters(Parasite, -0.3f) });
        Abductor = Alien("GorgAbductor", global::Alien.Race.Gorg, 30, 20, false);
        Sounds(Add<AbductorNavigator>(Abductor, "abductionDamage", Damage(20, 0), "abductionEffectPrefab", Effect("Abduction"),
            "speedOnSpline", 2f, "habitatKillZoneRadius", 1.5f, "timeToStayInKillZone", 1f, "raySound", Sound(Abductor, "raySound", 1, true)));
        Lancer = Alien("SundroidLancer", global::Alien.Race.Sundroid, 30, 20);
        Lancer.AddComponent<DirectAttackNavigator>();
        Mothership = Alien("GorgMothership", global::Alien.Race.Gorg, 150, 100);
        Set(Mothership.GetComponent<global::Alien>(), "destructAchievement", Achievements.AchievementType.GorgMothership);
        AlienGun(Mothership, 1, 9);
        Sounds(Add<AreaOfEffect>(Mothership, "range", 3f, "duration", 100000f, "affectSatellites", true, "affectThisObject", false,
            "areaOfEffectParameters", AreaParameters("damagePerSecondInArea", Damage(0, 5))));

        // The sun lance: a beam along its turret that burns the satellites and the habitat in its way.
        SunLancer = Prefab("SunLancer");
        Obj("Turret", SunLancer).AddComponent<SunLanceHost>();
        Add<SunLance>(SunLancer, "damage", Damage(0, 10), "range", 16f, "soundEffect", Sound(SunLancer, "lance"));

        Asteroid = Prefab("Asteroid");
        Asteroid.tag = "Asteroid";
        Asteroid.layer = LayerMask.NameToLayer("AsteroidLayer");
        Add<SphereCollider>(Asteroid, "radius", 0.5f);
        Asteroid.AddComponent<Renderer>();
        Asteroid.AddComponent<DestroyObjectWhenOffCamera>();
        Sounds(Add<global::Asteroid>(Asteroid, "health", 10f, "deathExplosion", Effect("AsteroidExplosion"), "damage", Damage(25, 0), "accuracyDistortion", 0f));
    }

    public static Damage Damage(float physical, float energy)
    {
        return new Damage { Physical = physical, Energy = energy };
    }

    static GameObject ListButton(string name)
    {
        GameObject item = Prefab(name);
        item.AddComponent<BoxCollider>();
        Text(item, "control_text");
        item.AddComponent<UIButton>();
        return item;
    }

    static GameObject Projectile(string name, string side)
    {
        GameObject go = Prefab(name);
        go.tag = side;
        go.layer = LayerMask.NameToLayer(side);
        Add<SphereCollider>(go, "radius", 0.2f);
        go.AddComponent<Rigidbody>();
        Sounds(Add<Projectile>(go, "health", 1f, "deathExplosion", Effect(name + "Hit"), "speed", 15f, "lifetime", 3f,
            "targetingMode", global::Projectile.TargetingMode.homingToInitialTarget, "flightSound", Sound(go, "flightSound", 1, true)));
        return go;
    }

    static Satellite Satellite<T>(string name, string listButton, int price, params object[] fields) where T : Satellite
    {
        GameObject go = Prefab(name);
        go.tag = "Satellite";
        go.layer = LayerMask.NameToLayer("SatelliteLayer");
        Add<SphereCollider>(go, "radius", 0.5f);
        Obj("Model", go);
        T satellite = Sounds(Add<T>(go, fields));
        Set(satellite, "health", 100f);
        Set(satellite, "deathExplosion", Effect(name + "Explosion"));
        Set(satellite, "moneyToBuy", price);
        Set(satellite, "moneyFromSale", price / 2);
        Set(satellite, "repairPrice", 20);
        Set(satellite, "model", go.transform.FindChild("Model").gameObject);
        Set(satellite, "infoElements", new InfoElements { scrollListItem = ListButton(listButton) });
        return satellite;
    }

    /// <summary>The hit-scan chain gun, with its muzzle flash and hit effect.</summary>
    static void HitScan(Satellite gun, float damage)
    {
        Sprite(gun.gameObject, "Muzzle");
        Controller(gun.gameObject, Sounds(Add<HitScanShooter>(gun.gameObject, "shootingEffectHost", gun.gameObject, "hitEffect", Effect(gun.name + "Hit"),
            "damage", Damage(damage, 0), "range", 8f, "minimumRange", 0.5f)), true);
    }

    static void Controller(GameObject go, Weapon weapon, bool attackAliens)
    {
        Add<WeaponController>(go, "weapon", weapon, "delayBetweenShots", 0.5f, "useAiming", false,
            "attackAliens", attackAliens, "attackHabitat", !attackAliens, "attackSatellites", !attackAliens);
    }

    static RayRendererSprite RayRenderer(GameObject parent)
    {
        GameObject host = Obj("RaySprites", parent);
        Sprite(host, "RaySourceSprite");
        Sprite(host, "RayTargetSprite");
        Sprite(Obj("RayBeamPivot", host), "Beam").height = 2;
        return Add<RayRendererSprite>(host, "raySpriteHost", host);
    }

    static AreaOfEffectParams AreaParameters(params object[] fields)
    {
        AreaOfEffectParams parameters = new AreaOfEffectParams();
        parameters.Nullify();
        for (int i = 0; i < fields.Length; i += 2)
        {
            System.Reflection.PropertyInfo property = typeof(AreaOfEffectParams).GetProperty((string)fields[i]);
            if (property != null) property.SetValue(parameters, fields[i + 1]);
            else Set(parameters, (string)fields[i], fields[i + 1]);
        }
        return parameters;
    }

    static void Area(Satellite station, string affects, bool value, string parameter, object amount)
    {
        Sounds(Add<AreaOfEffect>(station.gameObject, "range", 9f, "duration", 100000f, affects, value, "affectThisObject", false,
            "areaOfEffectParameters", AreaParameters(parameter, amount)));
    }

    static SpawnOnDestructParams SpawnParameters(GameObject prefab, float offset)
    {
        SpawnOnDestructParams parameters = new SpawnOnDestructParams();
        Set(parameters, "prefabToSpawn", prefab);
        Set(parameters, "splineTimeOffset", offset);
        return parameters;
    }

    static GameObject Alien(string name, global::Alien.Race race, float health, int bounty, bool attacker = true)
    {
        GameObject go = Prefab(name);
        go.tag = "Alien";
        go.layer = LayerMask.NameToLayer("AlienLayer");
        Add<SphereCollider>(go, "radius", 0.4f);
        Sounds(Add<global::Alien>(go, "health", health, "deathExplosion", Effect(name + "Explosion"), "moneyBounty", bounty, "scoreValue", bounty * 10, "race", race));
        if (attacker) Add<AttackerNavigator>(go, "speedOnSpline", 2f, "habitatKillZoneRadius", 1.5f, "speedInKillzone", 30f);
        return go;
    }

    /// <summary>An alien's gun, shooting the habitat and satellites.</summary>
    static void AlienGun(GameObject alien, float damage, float range = 3)
    {
        Obj("ShootingPivot", alien);
        Controller(alien, Sounds(Add<ProjectileShooter>(Obj("Weapon", alien), "projectile", AlienBullet, "shootingPivotHost", alien,
            "damage", Damage(damage, 0), "range", range, "minimumRange", 0.1f)), false);
    }
}
