using UnityEngine;
using static Kit;

/// <summary>
/// The game's prefabs, built as the scenes would hold them: satellites, aliens, projectiles and
/// the GUI pieces the scripts instantiate. Each is kept out of the scene; only copies run.
/// </summary>
public static class Prefabs
{
    public static Satellite Generator, Research, Gun;
    public static GameObject Drone, Saucer, Bullet, ListItem, LockedListItem, ChallengePanel, SatelliteScroller;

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

        Bullet = Prefab("Bullet");
        Bullet.tag = "SatelliteProjectile";
        Bullet.layer = LayerMask.NameToLayer("SatelliteProjectile");
        Add<SphereCollider>(Bullet, "radius", 0.2f);
        Bullet.AddComponent<Rigidbody>();
        Sounds(Add<Projectile>(Bullet, "health", 1f, "deathExplosion", Effect("BulletHit"), "speed", 15f, "lifetime", 3f,
            "targetingMode", Projectile.TargetingMode.homingToInitialTarget, "flightSound", Sound(Bullet, "flightSound", 1, true)));

        Generator = Satellite<GeneratorStation>("SolarGenerator", "ListButtonGeneratorSolar", 80, "moneyIncreasePerUpdate", 20, "moneyGenerateTimeStep", 2f);
        Research = Satellite<ResearchStation>("ResearchStationLevel1", "ListButtonResearchStation1", 60, "researchPointGenerateTimeStep", 1f);
        Gun = Satellite<WeaponSatellite>("ChainGunLevel1", "ListButtonChainGun", 100);
        GameObject pivot = Obj("ShootingPivot", Gun.gameObject);
        GameObject weapon = Obj("Weapon", Gun.gameObject);
        ProjectileShooter shooter = Sounds(Add<ProjectileShooter>(weapon, "projectile", Bullet, "shootingPivotHost", Gun.gameObject,
            "damage", Damage(10, 0), "range", 8f, "minimumRange", 0.5f));
        Add<WeaponController>(Gun.gameObject, "weapon", shooter, "delayBetweenShots", 0.5f, "useAiming", false);
        pivot.transform.localPosition = new Vector3(0, 0.5f, 0);

        Drone = Alien("GorgDrone", 20, 10);
        Saucer = Alien("GorgSaucer", 40, 25);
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
        Set(satellite, "model", go.transform.FindChild("Model").gameObject);
        Set(satellite, "infoElements", new InfoElements { scrollListItem = ListButton(listButton) });
        return satellite;
    }

    static GameObject Alien(string name, float health, int bounty)
    {
        GameObject go = Prefab(name);
        go.tag = "Alien";
        go.layer = LayerMask.NameToLayer("AlienLayer");
        Add<SphereCollider>(go, "radius", 0.4f);
        Sounds(Add<Alien>(go, "health", health, "deathExplosion", Effect(name + "Explosion"), "moneyBounty", bounty, "scoreValue", bounty * 10));
        Add<AttackerNavigator>(go, "speedOnSpline", 2f, "habitatKillZoneRadius", 1.5f, "speedInKillzone", 30f);
        return go;
    }
}
