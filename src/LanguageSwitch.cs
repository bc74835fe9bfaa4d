/*
 * Removes its own GameObject on Awake unless the Localizer's current language is the one set here.
 */
using UnityEngine;

public class LanguageSwitch : MonoBehaviour 
{
    [SerializeField]
    private Localizer.Language visibleOnLanguage;
    
    void Awake()
    {
        if (visibleOnLanguage != Localizer.Instance.CurrentLanguage)
        {
            Destroy(gameObject);
        }
    }
}
