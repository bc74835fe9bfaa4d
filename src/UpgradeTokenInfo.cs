/*
 * Decides in Start whether this label stays, based on the mode flag. In token mode it stays if an
 * upgrade token was earned this session. In the other mode it stays if new challenges opened. If
 * nothing was awarded, the object destroys itself. Otherwise its text is hidden and revealed 2.5
 * seconds later, with an optional effect spawned at its center. For German, child symbols are
 * pushed outward from their average position before the destroy check runs.
 */
using UnityEngine;
using System.Collections;

public class UpgradeTokenInfo : MonoBehaviour
{
    /// <summary>
    /// If UpgradeTokenInfo, else EffectShadowCount
    /// </summary>
    [SerializeField]
    private bool isUpgradeTokenInfo = true;

    [SerializeField]
    private GameObject effects;

    private SpriteText spriteText;
  
    void Start()
    {
        bool destroy = true;
        if(isUpgradeTokenInfo)
        {
            if (LevelCycle.Instance.ActiveLevelSession.UpgradeTokenEarned)
            {
                destroy = false;
            }
            
            if (Localizer.Instance.CurrentLanguage == Localizer.Language.German)
            {
                AdjustTokenSymbols(1.18f);
            }
        }
        else
        {
            if (LevelCycle.Instance.ActiveLevelSession.NewChallengesOpened)
            {
                destroy = false;
            }
            if (Localizer.Instance.CurrentLanguage == Localizer.Language.German)
            {
                AdjustTokenSymbols(1.45f);
            }
        }

        //destroy this if nothing is awarded
        if (destroy)
        {
            Destroy(this.gameObject);
            return;
        }

        spriteText = GetComponent<SpriteText>();
        spriteText.Hide(true);

        StartCoroutine(ShowEffects());
    }

    

    /// <summary>
    /// Adjust control symbol positions based on language.
    /// </summary>
    private void AdjustTokenSymbols(float moveFactor)
    {
        // This early return also keeps the average below from dividing by zero.
        if (transform.GetChildCount() == 0)
        {
            return;
        }

        //calculate center point
        var transformSum = new Vector3();
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            var child = transform.GetChild(i);
            transformSum += child.position;
        }
        transformSum /= transform.GetChildCount();
        
        //move towards outside from center point
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            var child = transform.GetChild(i);
            var vector = child.position - transformSum;
            // Example with factor 1.18 and children at x 0 and 2: the center is 1, so the children
            // move to -0.18 and 2.18.
            child.position = transformSum + moveFactor*vector;
        }
    }

    IEnumerator ShowEffects()
    {
        yield return new WaitForSeconds(2.5f);

        spriteText.Hide(false);

        if (effects)
        {
            GameObject effectClone = (GameObject)Instantiate(effects);
            // The clone is parented first, then zeroed locally, so it sits on this object's
            // origin.
            effectClone.transform.parent = transform;
            effectClone.transform.localPosition = Vector3.zero;
        }
    }
}
