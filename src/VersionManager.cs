using UnityEngine;

/// <summary>
/// Shows the build date and version number on the given text object
/// Note! Remember to update release number on every new version!
/// </summary>
public class VersionManager : MonoBehaviour
{
    public static readonly string Title = "Unstoppable Gorg";
    public static readonly string BuildDate = "15.02.2012";
    public static readonly string ReleaseNumber = "1.0.4.19";
    public static readonly string ReleaseStage = "RC";

    public static readonly string BuildId = "100410";

	void Start()
	{
        SpriteText text = gameObject.GetComponent<SpriteText>();
        if (text)
        {
            text.Text = "V. " + ReleaseNumber;
        }
	}

    /// <summary>
    /// Held only in memory and is 0 until SetDataVersion is called.
    /// </summary>
    private static int dataVersion;

    public static int GetDataVersion()
    {
        return dataVersion;
    }

    public static void SetDataVersion( int version )
    {
        dataVersion = version;
    }

}
