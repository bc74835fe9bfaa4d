using UnityEngine;

public class SatelliteUpgradePadControls : MonoBehaviour {
    [SerializeField]
    GameObject emptyButtonPrefab;

    const float SeparationX = 210.0f;
    const float SeparationY = 180.0f;

    /// <summary>
    /// Places buttons for indices [indexStart, indexEnd) in one row, each SeparationX to the right
    /// of the previous, e.g. 4 buttons at x = 0, 210, 420, 630.
    /// </summary>
    void InitializeButtons(int indexStart, int indexEnd, Vector3 position) {
        for (int i=indexStart; i<indexEnd; ++i) {
            GameObject buttonGameObject = (GameObject) Instantiate(emptyButtonPrefab);
            buttonGameObject.transform.parent = gameObject.transform;
            buttonGameObject.transform.localPosition = position;
            buttonGameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            position += new Vector3(SeparationX, 0.0f, 0.0f);
        }
    }

    void DoButtonLayout() {
        // Every time we call initializeButtons we increment the index parameter so the tech buttons will be in the right order.
        Vector3 startPos = new Vector3(0.0f, 0.0f, -10.0f);
        InitializeButtons(0, 4, startPos);

        // Second row sits SeparationY below the first, so the eight buttons form two rows of four.
        startPos = new Vector3(0.0f, -SeparationY, -10.0f);
        InitializeButtons(4, 8, startPos);
    }

    // Use this for initialization
    void Start() {
        AssertUtility.IsValid(emptyButtonPrefab, gameObject, "emptyButtonPrefab");
        DoButtonLayout();
    }
}
