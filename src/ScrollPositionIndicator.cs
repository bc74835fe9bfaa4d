/*
 * Draws a row of dot indicators for a scroll list and lights only the dot that matches the current
 * scroll position. The row is built on the first Update, once the list has its items. After that,
 * every frame maps the scroll position to a dot index and hides the "Full" sprite of every other
 * dot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollPositionIndicator : MonoBehaviour {
    [SerializeField]
    UIScrollList scrollList;
    [SerializeField]
    GameObject indicatorPrefab;
    [SerializeField]
    Vector3 indicatorOffset = Vector3.zero;
    [SerializeField]
    int itemCountModifier;
    [SerializeField]
    float scrollLengthModifier;
    PackedSprite[] fullIndicators;
    float indicatorStep;
    bool initialized;
    int scrollListItemCount;

    void Awake() {
        AssertUtility.IsValid(scrollList, gameObject, "scrollList");
    }

    void Start() {
        // Start only checks that the prefab has children named "Full" and "Empty". Each dot's
        // "Full" child is looked up by the same name when the row is built.
        PackedSprite fullEllipsis = indicatorPrefab.transform.FindChild("Full").GetComponent<PackedSprite>();
        PackedSprite emptyEllipsis = indicatorPrefab.transform.FindChild("Empty").GetComponent<PackedSprite>();

        AssertUtility.IsValid(emptyEllipsis, gameObject, "scrollPositionIndicatorEmpty");
        AssertUtility.IsValid(fullEllipsis, gameObject, "scrollPositionIndicatorFull");
    }

    void Update() {
        if (!initialized) {
            // The count is read once here, so items added to the list later get no dot.
            scrollListItemCount = scrollList.Count + itemCountModifier;
            Vector3 ellipsisPositionOffset = Vector3.zero;
            // Example: with 4 dots and scrollLengthModifier 0, each dot covers 0.25 of scroll
            // position. A position of 0.6 then gives floor(0.6 / 0.25) = 2, the third dot.
            indicatorStep = (1f + scrollLengthModifier) / scrollListItemCount;
            List<PackedSprite> fullIndicators = new List<PackedSprite>();
            // Shifts the row back by half the distance from its first dot to its last, so the dots
            // are centred on this object whatever their count.
            Vector3 offset = indicatorOffset * (scrollListItemCount - 1) * 0.5f;

            for (int i = 0; i < scrollListItemCount; ++i) {
                GameObject ellipsis = (GameObject)Instantiate(indicatorPrefab, transform.position + ellipsisPositionOffset - offset, Quaternion.identity);
                ellipsis.transform.parent = transform;
                ellipsis.transform.localRotation = Quaternion.identity;
                ellipsis.transform.localScale = new Vector3(1f, 1f, 1f);
                ellipsisPositionOffset += indicatorOffset;
                ellipsis.name = "indicator" + i;
                fullIndicators.Add(ellipsis.transform.FindChild("Full").GetComponent<PackedSprite>());
            }

            this.fullIndicators = fullIndicators.ToArray();
            initialized = true;
        }

        int selected = Mathf.FloorToInt(scrollList.ScrollPosition / indicatorStep);
        // Positions before the start or past the end stay on the first or last dot.
        selected = Mathf.Clamp(selected, 0, scrollListItemCount-1);

        for (int i = 0; i < scrollListItemCount; ++i) {
            if (i == selected) {
                fullIndicators[i].Hide(false);
            } else {
                fullIndicators[i].Hide(true);
            }
        }
    }
}
