/*
 * Sets up the sell button for the satellite that the in-game pointer controls currently target. It
 * labels the button and its shadow text with the sale price. When the button invokes
 * SellSatellite, the satellite is sold and the upgrade menu is closed.
 */
using UnityEngine;

public class SellButtonControls : MonoBehaviour {
    PointerControls ingameControls;
    SpriteText shadowText;

    void Start() {
        GetComponent<UIButton>().scriptWithMethodToInvoke = this;
        shadowText = transform.FindChild("shadow_text").gameObject.GetComponent<SpriteText>();
        AssertUtility.Check(shadowText, "shadow text missing");

        ingameControls = MainGameLogic.FindGameLogic().gameObject.GetComponentInChildren<PointerControls>();
        AssertUtility.IsValid(ingameControls, gameObject, "ingameControls");

        UIButton button = GetComponent<UIButton>();
        AssertUtility.IsValid(button, gameObject, "button");

        // The price is read only once, in Start, so later changes to the sale value are not shown.
        string moneyText = ingameControls.UpgradeTarget.moneyFromSale.ToString();
        button.Text =      moneyText;
        shadowText.Text =  moneyText;
    }

    public void SellSatellite() {
        ingameControls.UpgradeTarget.Sell();
        ingameControls.ClearUpgradeMenu();
    }
}
