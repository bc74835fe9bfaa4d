/*
 * Builds one challenge panel for each level group in LevelCycle, names it after the group and
 * parents it under this object.
 */
using UnityEngine;

public class ChallengeScrollerCreator : MonoBehaviour {
    public GameObject challengePanelPrefab;

    void Start() {
        LevelGroup[] levels = LevelCycle.Instance.LevelGroups;
        foreach (LevelGroup group in levels) {
            GameObject obj = (GameObject)Instantiate(challengePanelPrefab);
            obj.name = group.name;
            obj.transform.parent = gameObject.transform;
            ChallengeLevelScrollerControls controls = obj.GetComponentInChildren<ChallengeLevelScrollerControls>();
            AssertUtility.IsValid(controls, gameObject, "scrollerControls");
            // The scroller controls inside each panel are bound to their own group, so each panel
            // lists only that group's levels.
            controls.AssociatedGroup = group;
            UIPanel panel = obj.GetComponent<UIPanel>();
            AssertUtility.IsValid(panel, gameObject, "panel");
        }
    }
}
