using UnityEngine;

public class SurveillanceScroller : MonoBehaviour {
    [SerializeField]
    SurveillanceListItem[] surveillanceListItemPrefab;

    [SerializeField]
    SpriteText infoPanelHeaderText;

    [SerializeField]
    SpriteText infoPanelText;

    UIScrollList scrollList;
    int itemCount = 0;
    FactionStatsController factionStatController;

    float autoScrollPosition = 0.0f;
    bool selectionMode = false;
    float previousScrollPosition = 0.0f;

    // When user has clicked a menu item pause the autoscrolling
    bool autoScroll = true; // Becomes false when a menu item is selected.

    // Autoscroll is toggled when scrolling left and right by the menu item buttons.
    bool scrollLeft = true;

    /// <summary>
    /// Returns null when no entry matches, so enemies without an entry are left out of the list.
    /// </summary>
    GameObject FindListItem(string alienName) {
        foreach (SurveillanceListItem prefab in surveillanceListItemPrefab) {
            if (prefab.AssignedAlienPrefab.name == alienName) {
                return prefab.gameObject;
            }

        }

        return null;
    }

    void Start() {
        scrollList = GetComponent<UIScrollList>();
        AssertUtility.IsValid(scrollList, gameObject, "scrollList");

        AssertUtility.IsValid(infoPanelText, gameObject, "infoPanelText");
        AssertUtility.IsValid(infoPanelHeaderText, gameObject, "infoPanelHeaderText");

        factionStatController = GameObject.Find("FactionStats").GetComponent<FactionStatsController>();
        AssertUtility.IsValid(factionStatController, gameObject, "factionStatController");

        // Fill the scroll list with the enemies of the game.
        foreach (Alien enemyPrefab in MainGameLogic.FindGameLogic().FindEnemies()) {
            GameObject item = FindListItem(enemyPrefab.name);

            if (item) {
                scrollList.CreateItem(item);
            }
        }

        // Counted once, after the list has been filled.
        itemCount = scrollList.Count;

        scrollList.AddInputDelegate(SliderInputDelegate);
    }

    void SliderInputDelegate(ref POINTER_INFO ptr) {
        // Enable autoscroll again if the user scrolled the scroll bar with the mouse
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && !autoScroll) {
            autoScroll = true;
        }
    }

    /// <summary>
    /// While a clicked item is being centred, waits for the scroll position to stop changing, then
    /// resumes tracking from there.
    /// </summary>
    void Update() {
        if (selectionMode) {
            if (scrollList.ScrollPosition == previousScrollPosition) {
                selectionMode = false;
            }

            previousScrollPosition = scrollList.ScrollPosition;
            autoScrollPosition = scrollList.ScrollPosition;

        } else {
            // These two if clauses check if the scroller has been updated using the scroll bar.
            // Scroller is updated using the bar if the scrollPosition is not the same as autoScrollPosition.
            if (scrollList.ScrollPosition != autoScrollPosition) {
                // Also check if the scrollposition was changed using the scroll bar with the mouse. If that was the case enable autoscroll.
                autoScroll = true;
                // A scroll by the user sets the direction of autoscroll from the direction of that
                // scroll.
                scrollLeft = scrollList.ScrollPosition > autoScrollPosition;
            }

            // Speed is divided by the item count so the whole list takes about the same time to
            // cross, e.g. 10 items move by 0.03 per real second.
            if (autoScroll && itemCount > 1) {
                if (scrollLeft) {
                    autoScrollPosition = scrollList.ScrollPosition + (0.3f * GameTime.RealTimeDelta) / itemCount;

                    // Turns around slightly past each end, at 1.1 and -0.2, so the end items stay
                    // in view briefly.
                    if (autoScrollPosition > 1.1) {
                        scrollLeft = false;
                    }
                } else {
                    autoScrollPosition = scrollList.ScrollPosition - (0.3f * GameTime.RealTimeDelta) / itemCount;

                    if (autoScrollPosition < -0.2) {
                        scrollLeft = true;
                    }
                }

                scrollList.ScrollPosition = autoScrollPosition;
            }
        }
    }

    /// <summary>
    /// Clicking an item fills the info panel and toggles autoscroll. Turning it off starts a
    /// one-second scroll that centres the item.
    /// </summary>
    void SurveillanceItemClicked() {
        // Get selected item's prefab name and use that for finding card info.
        string unitPrefabName = scrollList.SelectedItem.gameObject.GetComponent<SurveillanceListItem>().AssignedAlienPrefab.name;
        EncyclopediaCardInfo cardInfo = Encyclopedia.ResolveCard(unitPrefabName);
        Localizer.Instance.Resolve(cardInfo.descriptionTextId, ref infoPanelText);
        Localizer.Instance.Resolve(cardInfo.nameTextId, ref infoPanelHeaderText);

        factionStatController.ShowAlienStats(cardInfo);

        autoScroll = !autoScroll; // Toggle autoscroll.
        if (!autoScroll) {
            // Move current item to middle of the screen.
            selectionMode = true;
            previousScrollPosition = scrollList.ScrollPosition;
            // If the selected item is not found, index 0 is used.
            int selectedIndex = 0;

            for (int i = 0; i < scrollList.Count; ++i) {
                if (scrollList.GetItem(i) == scrollList.SelectedItem) {
                    selectedIndex = i;
                    break;
                }
            }

            scrollList.ScrollToItem(selectedIndex, 1.0f);
        }
    }
}
