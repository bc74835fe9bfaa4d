/*
 * Keeps the persistent counters, stored through GameProgress, that decide when to ask the player
 * for a rating. A flag records that the first prompt became due once the current level number
 * reached showFirstPromptAtLevel; after that, UpdateLevelCount adds one per call and AskForReview
 * sets the count back to zero.
 */
using UnityEngine;

public class RateGamePrompt : MonoBehaviour {
    private static int showFirstPromptAtLevel = 9;
    private static int promptAgainInterval = 5;
    private static string title = "Earth is saved!";
    private static string body = "Help other heroes discover\nUnstoppable Gorg by rating\nthe game in the App Store.";
    private static string yes = "Yes, rate it now!";
    private static string later = "Remind me later";
    private static string no = "No, thanks";
    
    public static void AskForReview() {
        // Restarts the count, so the next prompt is due promptAgainInterval calls of
        // UpdateLevelCount later.
        GameProgress.SetInt("PromptForReviewLevelCounter", 0);
    }
    
	public static bool ShouldAskForReview() {
        return false;
    }

    /// <summary>
    /// Sets the first-prompt flag as it returns true, so the level-number rule applies only once;
    /// afterwards the counter alone decides, e.g. true once it reaches 5.
    /// </summary>
    private static bool IsTimeForNextPrompt() {
        int firstPromptShown = GameProgress.GetInt("FirstReviewPromptShown");
        if(firstPromptShown == 0) {
            if(LevelCycle.Instance.CurrentLevelNumber >= showFirstPromptAtLevel) {
                GameProgress.SetInt("FirstReviewPromptShown", 1);
                return true;
            }
        }
        else if(GameProgress.GetInt( "PromptForReviewLevelCounter" ) >= PromptAgainInterval()) {
            return true;    
        }
        
        return false;
    }

    public static void UpdateLevelCount() {
        int firstPromptShown = GameProgress.GetInt("FirstReviewPromptShown");
        // Counting starts only after the first prompt flag is set.
        if(firstPromptShown != 0) {
            int levelCount = GameProgress.GetInt("PromptForReviewLevelCounter");
            levelCount++;
            GameProgress.SetInt("PromptForReviewLevelCounter", levelCount);
        }
    }

    public static void ResetPersistentState() {
    }

    private static int PromptAgainInterval() {
        return promptAgainInterval;
    }

    private class Plugin {
    }
} 
