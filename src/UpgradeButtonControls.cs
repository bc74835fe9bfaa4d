using UnityEngine;
using System.Collections;

/// <summary>
/// Upgrade satellite button including base functionality.
/// Performs the actual upgrade when the satellite is selected.
/// </summary>
public class UpgradeButtonControls : MonoBehaviour
{
    /// <summary>
    /// Update delay in seconds.
    /// </summary>
    private const float UpdateDelay = 0.3f;

    /// <summary>
    /// The ingame controls.
    /// </summary>
    private PointerControls ingameControls;

    /// <summary>
    /// The satellite we are going to upgrade.
    /// </summary>
    private Satellite satellite;

    private SpriteText shadowText;

    private UIButton button;

    /// <summary>
    /// If true then the routine will update.
    /// </summary>
    private bool doUpdate = true;

    /// <summary>
    /// This is invoked by EzGui when the mouseup event has occurred.
    /// </summary>
    public void UpgradeSatellite()
    {
        // Upgrades whatever is the current upgrade target at click time, not the satellite cached
        // in Start.
        ingameControls.UpgradeTarget.Upgrade();
        ingameControls.ClearUpgradeMenu();
    }

    /// <summary>
    /// Runs at the first frame before update
    /// </summary>
    private void Start()
    {
        // EZ GUI calls UpgradeSatellite on this script when the button is pressed.
        GetComponent<UIButton>().scriptWithMethodToInvoke = this;

        // Requires a child named "shadow_text"; without it FindChild returns null and this line
        // throws.
        shadowText = transform.FindChild("shadow_text").gameObject.GetComponent<SpriteText>();
        AssertUtility.Check(shadowText, "shadow text missing");

        ingameControls = MainGameLogic.FindGameLogic().gameObject.GetComponentInChildren<PointerControls>();
        AssertUtility.IsValid(ingameControls, gameObject, "ingameControls");

        satellite = ingameControls.UpgradeTarget;
        button = GetComponent<UIButton>();

        AssertUtility.IsValid(button, gameObject, "button");
        // A satellite that cannot be upgraded loses its button. The status coroutine below is
        // still started, but Destroy stops it at the end of the frame.
        if (satellite.Upgradeable())
        {
            var text = satellite.upgradePrice.ToString();
            // The price goes on both the button and its shadow so the two labels stay the same.
            button.Text = text;
            shadowText.Text = text;
        }
        else
        {
            Destroy(gameObject);
        }

        StartCoroutine(ButtonStatusChecker());
    }

    /// <summary>
    /// Periodically checks does the player have the money to buy the upgrade for this button.
    /// </summary>
    /// <returns>Nothing.</returns>
    IEnumerator ButtonStatusChecker()
    {
        while (doUpdate)
        {
            // The button is enabled only while money covers the price, for example price 150 with
            // money 150. It is disabled when the satellite has been destroyed.
            if (satellite && satellite.upgradePrice <= LevelCycle.Instance.ActiveLevelSession.Money)
                button.controlIsEnabled = true;
            else
                button.controlIsEnabled = false;

            // Checks about three times a second instead of every frame.
            yield return new WaitForSeconds(UpdateDelay);
        }
    }

    /// <summary>
    /// Decommission button.
    /// </summary>
    void OnDestroy()
    {
        // Ends the status loop; Unity also stops the coroutines of a destroyed object.
        doUpdate = false;
    }
}
