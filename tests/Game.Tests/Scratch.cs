using System.Linq;
using UnityEngine;
using Xunit;
public class ScratchTests : HostTest
{
    [Fact]
    public void Scratch()
    {
        StartToMainMenu();
        EnterLevel("Level01");
        Satellite gun = Place(Prefabs.Gun, "orbit2/slot0");
        gun.transform.position = new Vector3(6.1f, 0, 3.5f);
        for (int i = 0; i < 40; i++)
        {
            Run(0.5f);
            GameObject m = GameObject.FindGameObjectsWithTag("Alien").FirstOrDefault(a => a.name.StartsWith("GorgMothership"));
            object t = m ? Kit.Get<object>(m.GetComponent<WeaponController>(), "target") : null;
            System.Console.WriteLine(Time.timeSinceLevelLoad + " gun " + gun.Health + " mothership " + (m ? m.transform.position.ToString() + " target " + t : "-") + " bullets " + GameObject.FindGameObjectsWithTag("AlienProjectile").Length);
        }
    }
}
