/// <summary>
/// Holds the selected difficulty and turns it into two damage multipliers, one for aliens and one
/// for satellites. Each method keeps a PC table and a mobile table, swaps in the mobile values when
/// ComputerInfo reports a mobile device, and then picks the entry for the active level. Alien
/// factors fall as difficulty rises, while satellite factors rise. Both are recomputed on every
/// call, so a difficulty change takes effect at once. The starting level is Moderate.
/// </summary>
public class DifficultyManager
{
    /// <summary>
    /// The explicit values start at 1, so zero or any other unlisted value cast to this enum
    /// matches none of the cases below.
    /// </summary>
    public enum DifficultyLevel { Easy = 1, Moderate = 2, Hard = 3, Brutal = 4 };
    
    private DifficultyLevel activeDifficulty = DifficultyLevel.Moderate;

    public DifficultyLevel ActiveDifficulty
    {
        get
        {
            return activeDifficulty;
        }
        set
        {
            activeDifficulty = value;
        }
    }

    public float AlienDamageFactor()
    {
        // This value stays 1.0 only if the active level matches none of the four cases.
        float damageFactor = 1.0f;

        float damageFactorEasyPC = 2.0f;
        float damageFactorModeratePC = 1.2f;
        float damageFactorHardPC = 0.95f;
        float damageFactorBrutalPC = 0.9f;

        float damageFactorEasyMobile = 2.5f;
        float damageFactorModerateMobile = 1.5f;
        float damageFactorHardMobile = 1.1f;
        float damageFactorBrutalMobile = 0.95f;

        // Overwrites the PC locals so the switch reads one set of names on both platforms; for
        // example, Hard on mobile yields 1.1 instead of 0.95.
        if (ComputerInfo.Instance.RunningOnMobile())
        {
            damageFactorEasyPC = damageFactorEasyMobile;
            damageFactorModeratePC = damageFactorModerateMobile;
            damageFactorHardPC = damageFactorHardMobile;
            damageFactorBrutalPC = damageFactorBrutalMobile;
        }

        switch (activeDifficulty)
        {
            case DifficultyLevel.Easy:
                damageFactor = damageFactorEasyPC;
                break;
            case DifficultyLevel.Moderate:
                damageFactor = damageFactorModeratePC;
                break;
            case DifficultyLevel.Hard:
                damageFactor = damageFactorHardPC;
                break;
            case DifficultyLevel.Brutal:
                damageFactor = damageFactorBrutalPC;
                break;
        }        
        return damageFactor;
    }

    public float SatelliteDamageFactor()
    {
        float damageFactor = 1.0f;

        float damageFactorEasyPC = 0.7f;
        float damageFactorModeratePC = 0.9f;
        float damageFactorHardPC = 1.05f;
        float damageFactorBrutalPC = 1.08f;

        float damageFactorEasyMobile = 0.6f;
        float damageFactorModerateMobile = 0.8f;
        float damageFactorHardMobile = 1.0f;
        float damageFactorBrutalMobile = 1.05f;

        // Same swap as for aliens; Easy on mobile yields 0.6 instead of 0.7.
        if (ComputerInfo.Instance.RunningOnMobile())
        {
            damageFactorEasyPC = damageFactorEasyMobile;
            damageFactorModeratePC = damageFactorModerateMobile;
            damageFactorHardPC = damageFactorHardMobile;
            damageFactorBrutalPC = damageFactorBrutalMobile;
        }

        switch (activeDifficulty)
        {
            case DifficultyLevel.Easy:
                damageFactor = damageFactorEasyPC;
                break;
            case DifficultyLevel.Moderate:
                damageFactor = damageFactorModeratePC;
                break;
            case DifficultyLevel.Hard:
                damageFactor = damageFactorHardPC;
                break;
            case DifficultyLevel.Brutal:
                damageFactor = damageFactorBrutalPC;
                break;
        }        
        return damageFactor;
    }
}
