/*
 * Moves a shared indicator to the chosen difficulty button, stores the choice in LevelCycle and
 * sets the button colours. On a click, the parent broadcasts a message to every sibling button, so
 * only the matching one takes colorOfSelected and the others turn black. Start must run first,
 * because it finds the text that the colouring uses.
 */
using UnityEngine;

public class DifficultySelectorButton : MonoBehaviour {

    [SerializeField]
    private GameObject difficultyIndicator;

    private SpriteText text;

    [SerializeField]
    private DifficultyManager.DifficultyLevel difficulty = DifficultyManager.DifficultyLevel.Moderate;
    [SerializeField]
    private Color colorOfSelected = Color.red;

	void Start () {
        text = GetComponentInChildren<SpriteText>();
        AssertUtility.IsValid(text, gameObject, "text");

        // On load, only the button for the stored difficulty shows the indicator and the selected
        // colour.
        if (LevelCycle.Instance.Difficulty.ActiveDifficulty == difficulty) {
            difficultyIndicator.transform.position = transform.position;
            text.SetColor(colorOfSelected);
        }
	}

    void SelectDifficulty() {
        difficultyIndicator.transform.position = transform.position;
        LevelCycle.Instance.Difficulty.ActiveDifficulty = difficulty;
        // The broadcast also reaches this button, so it recolours itself as selected.
        transform.parent.BroadcastMessage("ColorDifficultyButton", difficulty);
    }

    void ColorDifficultyButton(DifficultyManager.DifficultyLevel activeDifficulty) {
        if (activeDifficulty == difficulty) {
            text.SetColor(colorOfSelected);
        } else {
            text.SetColor(Color.black);
        }
    }
}
