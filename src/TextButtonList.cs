/*
 * Stacks the child buttons as a list ordered by object name. Visible buttons are spaced by
 * lineOffset, and hidden ones are skipped so no gaps appear. Start also sets font sizes and adds
 * mouseover colouring. Update repeats the layout every frame, so the list closes up when buttons
 * are shown or hidden later.
 */
using UnityEngine;
using System;

public class TextButtonList : MonoBehaviour {
    public bool        setFontSize = false;
    public float       fontSize    = 64.0f;
    public Vector3     lineOffset  = Vector3.zero;

    private UIButton[] buttons;

    private int buttonSort(UIButton l, UIButton r) {
        return l.name.CompareTo(r.name);
    }

    void Start() {
        // Children are read once here, so buttons added after Start are neither laid out nor
        // coloured.
        buttons = new UIButton[this.transform.GetChildCount()];

        for (int i=0; i < this.transform.GetChildCount(); ++i) {
            buttons[i] = this.transform.GetChild(i).gameObject.GetComponent<UIButton>();
        }

        // Sorting by name sets the on-screen order regardless of hierarchy order; for example,
        // "1_Play" comes before "2_Options".
        Array.Sort<UIButton>(buttons, buttonSort);

        Vector3 offset = Vector3.zero;
        for (int i=0; i < buttons.Length; ++i) {
            if (buttons[i].GetComponentInChildren<SpriteText>().IsHidden() == false) {
                buttons[i].transform.localPosition = offset;
                offset += lineOffset;
            }

            if (setFontSize) {
                var text = TransformUtility.FindChildWithComponent<SpriteText>(buttons[i].gameObject, "control_text");
                text.SetCharacterSize(fontSize);
            }

            // Every button gets a new ButtonMouseover. Buttons that have a MenuItemUnlock use its
            // open colour as the default colour.
            ButtonMouseover buttonMouseover = buttons[i].gameObject.AddComponent<ButtonMouseover>();
            MenuItemUnlock itemUnlock = buttons[i].gameObject.GetComponent<MenuItemUnlock>();

            if (itemUnlock) {
                buttonMouseover.SetDefaultColor(itemUnlock.OpenColor);
            }
        }
    }

    void Update() {
        Vector3 offset = Vector3.zero;

        foreach (var b in buttons) {
            if (b.GetComponentInChildren<SpriteText>().IsHidden() == false) {
                b.transform.localPosition = offset;
                offset += lineOffset;
            }
        }
    }
}
