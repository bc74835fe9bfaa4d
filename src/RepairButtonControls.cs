using UnityEngine;

/// <summary>
/// The upgrade menu's repair button, beside the sell and upgrade buttons: its label shows the
/// repair price of the satellite targeted when the button starts.
/// </summary>
public class RepairButtonControls : MonoBehaviour {
    PointerControls ingameControls;

    void Start() {
        // The UIButton calls RepairSatellite on this script.
        UIButton button = GetComponent<UIButton>();
        button.scriptWithMethodToInvoke = this;
        SpriteText shadowText = transform.FindChild("shadow_text").gameObject.GetComponent<SpriteText>();
        AssertUtility.Check(shadowText, "shadow text missing");

        ingameControls = MainGameLogic.FindGameLogic().gameObject.GetComponentInChildren<PointerControls>();
        AssertUtility.IsValid(ingameControls, gameObject, "ingameControls");

        string moneyText = ingameControls.UpgradeTarget.repairPrice.ToString();
        button.Text = moneyText;
        shadowText.Text = moneyText;
    }

    /// <summary>
    /// Repairs the current upgrade target when it can be paid for, then closes the upgrade menu.
    /// </summary>
    public void RepairSatellite() {
        ingameControls.UpgradeTarget.InstantRepair();
        ingameControls.ClearUpgradeMenu();
    }
}
