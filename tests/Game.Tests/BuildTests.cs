/*
 * Plays Level01 from the main menu to test building, bombing, upgrading, selling, repairing and
 * dragging orbits. Each test makes these moves through Program's clicks and presses or direct
 * build calls, then checks slots, money, names and colours. Slots are looked up by their path
 * under Environment/Orbits, and money is read from Session after each step.
 */
using UnityEngine;
using Xunit;

/// <summary>Building, upgrading, selling and repairing satellites, and turning orbits.</summary>
public class BuildTests : HostTest
{
    /// <summary>
    /// Reads the slot's world position at call time, so a call made after an orbit turns gives the
    /// moved place.
    /// </summary>
    private static Vector3 SlotPosition(string slot)
    {
        return GameObject.Find("Environment/Orbits/" + slot).transform.position;
    }

    [Fact]
    public void ASatelliteIsBuiltIntoAFreeSlotAndPaidForButNotIntoATakenOne()
    {
        StartToMainMenu();
        EnterLevel("Level01");
        Engine.Frame();
        Program.Build("ListButtonChainGun(Clone)", "orbit1/slot0");
        SatelliteSlot slot = GameObject.Find("Environment/Orbits/orbit1/slot0").GetComponent<SatelliteSlot>();
        Assert.Equal("ChainGunLevel1", slot.GetSatellite().name);
        Assert.Equal(200f, Session.Money);

        // A second build into the taken slot0 must change nothing: the same satellite, the same
        // money, and no solar generator anywhere in the scene.
        Program.Build("ListButtonGeneratorSolar(Clone)", "orbit1/slot0");
        Assert.Equal("ChainGunLevel1", slot.GetSatellite().name);
        Assert.Equal(200f, Session.Money);
        Assert.Null(GameObject.Find("SolarGenerator"));

        // 200 less 150 leaves 50, which is too little for the solar generator, so slot1 is
        // expected to stay free.
        Session.ChangeMoney(-150);
        Program.Build("ListButtonGeneratorSolar(Clone)", "orbit1/slot1");
        Assert.True(GameObject.Find("Environment/Orbits/orbit1/slot1").GetComponent<SatelliteSlot>().IsFree());
    }

    [Fact]
    public void ADroppedBombFliesFromTheHabitatAndBlastsTheAliensThere()
    {
        StartToMainMenu();
        EnterLevel("Level01");
        Alien alien = Spawn<Alien>(Prefabs.Drone, new Vector3(0, 4, 0));
        // Removing the navigator keeps the drone at (0, 4, 0), the same point the bomb is aimed
        // at.
        Object.Destroy(alien.GetComponent<AttackerNavigator>());
        GameObject.Find("Controls").GetComponent<BuildBayManager>().BuildBomb(Prefabs.Bomb, new Vector3(0, 4, 0));
        Assert.Equal(250f, Session.Money);
        Program.RunUntil(() => GameObject.Find("ElectroBlast(Clone)"), 3);
        GameObject blast = GameObject.Find("ElectroBlast(Clone)");
        // The blast ends after half a second, before its start sound does; its loop never plays.
        Run(1.3f);
        // These are Unity-style truth tests on held references: they check whether the blast and
        // the alien still exist, not just whether the variables are set.
        Assert.True(blast);
        Assert.DoesNotContain(blast.GetComponentsInChildren<AudioSource>(), s => s.name == "activeSound(Clone)" && s.isPlaying);
        Run(1);
        Assert.False(alien);
        Assert.True(StatisticsCollector.Instance.GetLevelStatistics().enemiesDestroyed == 1);
    }

    [Fact]
    public void TheUpgradeMenuUpgradesWhenAffordableAndSells()
    {
        StartToMainMenu();
        EnterLevel("Level01");
        Satellite gun = Place(Prefabs.Gun, "orbit1/slot0");
        // A max rank of 2 lets the chain gun take one upgrade, so the menu opened again below
        // offers no upgrade button.
        gun.MaxRankForThisSatellite = 2;
        Program.Click(SlotPosition("orbit1/slot0"));
        Assert.True(GameObject.Find("UpgradeMenu(Clone)"));
        Assert.Equal("50", GameObject.Find("UpgradeButton/control_text").GetComponent<SpriteText>().Text);
        Assert.True(Program.Press("UpgradeButton"));
        SatelliteSlot slot = GameObject.Find("Environment/Orbits/orbit1/slot0").GetComponent<SatelliteSlot>();
        Assert.Equal(250f, Session.Money);
        Assert.Equal("ChainGunLevel1", slot.GetSatellite().name);
        Assert.Equal("ChainGunLevel2", Kit.Get<GameObject>(gun, "upgradedSatellitePrefab").name);
        // The upgrade replaces the gun object, so the old reference tests false while the slot
        // holds a new satellite.
        Assert.False(gun);
        Assert.False(slot.GetSatellite().GetComponent<Satellite>().Upgradeable());

        Program.Click(SlotPosition("orbit1/slot0"));
        Assert.False(GameObject.Find("UpgradeButton"));
        Assert.True(Program.Press("SellButton"));
        Assert.Equal(300f, Session.Money);
        // The slot is checked only after a frame has run, once the sold satellite is gone.
        Engine.Frame();
        Assert.True(slot.IsFree());
    }

    [Fact]
    public void TheRepairButtonHealsForItsPriceAndAnUnpaidRepairOrUpgradeIsRefused()
    {
        StartToMainMenu();
        EnterLevel("Level01");
        Satellite gun = Place(Prefabs.Gun, "orbit1/slot0");
        gun.MaxRankForThisSatellite = 2;
        gun.ApplyTypedDamage(Prefabs.Damage(28, 0));
        // After 28 damage the repair button reads 20. With 200 taken away, paying that price
        // leaves the 80 asserted below, so 100 was there before the repair.
        Session.ChangeMoney(-200);
        Program.Click(SlotPosition("orbit1/slot0"));
        Assert.Equal("20", GameObject.Find("RepairButton/control_text").GetComponent<SpriteText>().Text);
        Assert.True(Program.Press("RepairButton"));
        Assert.Equal(gun.MaxHealth, gun.Health);
        Assert.Equal(80f, Session.Money);
        Engine.Frame();
        Assert.False(GameObject.Find("UpgradeMenu(Clone)"));

        gun.ApplyTypedDamage(Prefabs.Damage(28, 0));
        // 80 less 70 leaves 10, which is under the 20 the last repair cost. The upgrade press
        // fails, and the repair press goes through but neither heals the gun nor charges for it.
        Session.ChangeMoney(-70);
        Program.Click(SlotPosition("orbit1/slot0"));
        Run(0.5f);
        Assert.False(Program.Press("UpgradeButton"));
        Assert.True(Program.Press("RepairButton"));
        Assert.True(gun.Health < gun.MaxHealth);
        Assert.Equal(10f, Session.Money);
    }

    [Fact]
    public void DraggingTurnsAManualOrbitAndHighlightsIt()
    {
        StartToMainMenu();
        EnterLevel("Level01");
        Satellite gun = Place(Prefabs.Gun, "orbit2/slot0");
        Camera camera = MainGameLogic.FindMainCamera();
        GameObject orbit = GameObject.Find("Environment/Orbits/orbit1");
        Vector3 slot = SlotPosition("orbit1/slot0");

        // The drag starts at world point (0, 0, -4), which is -90 degrees on a circle of radius 4
        // in the x–z plane.
        Input.mousePosition = camera.WorldToScreenPoint(new Vector3(0, 0, -4));
        Input.PressMouse(0);
        Engine.Frame();
        for (int i = 1; i <= 6; i++)
        {
            // Six 15-degree steps move the pointer from -75 to 0 degrees, ending at (4, 0, 0), a
            // quarter turn from the start.
            float angle = -90 + 15 * i;
            Input.mousePosition = camera.WorldToScreenPoint(4 * new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), 0, Mathf.Sin(angle * Mathf.Deg2Rad)));
            Engine.Frame();
        }
        // The orbit's line shows the highlight colour while the button is held, and goes back to
        // the grey checked below after release.
        Assert.Equal(new Color(0, 0, 0.75f, 1), orbit.GetComponent<LineCircle>().c1);
        Input.ReleaseMouse(0);
        Engine.Frame();

        Vector3 turned = SlotPosition("orbit1/slot0");
        Assert.True(Vector3.Distance(slot, turned) > 1, "slot at " + turned);
        // The slot must move more than one unit yet stay 4 from the origin, which shows the orbit
        // turned rather than shifted.
        Assert.Equal(4f, turned.magnitude, 2);
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1), orbit.GetComponent<LineCircle>().c1);
    }

    [Fact]
    public void ChoosingASatelliteHighlightsTheFreeSlotsOnly()
    {
        StartToMainMenu();
        EnterLevel("Level01");
        Engine.Frame();
        Place(Prefabs.Gun, "orbit1/slot0");
        Program.Press("ListButtonGeneratorSolar(Clone)");
        // The hidden sprite on the taken slot0 and the shown sprite on the free slot1 mark which
        // slots can take the chosen satellite.
        Assert.True(GameObject.Find("Environment/Orbits/orbit1/slot0").GetComponent<PackedSprite>().IsHidden());
        Assert.False(GameObject.Find("Environment/Orbits/orbit1/slot1").GetComponent<PackedSprite>().IsHidden());
    }
}
