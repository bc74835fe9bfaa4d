/*
 * Decides which content platform the game targets and applies matching quality settings. Awake
 * keeps the object across scene loads, registers the singleton, reads the platform from the
 * SelectedPlatforms text resource into a static field and loads user settings. Start then applies
 * stored visual settings for PC or the simple quality level for mobile. TargetPlatform returns the
 * configured value rather than detecting the running hardware.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

#region ComputerInfo class
public class ComputerInfo : MonoBehaviour
{
    /// <summary>
    /// IsMobile counts the three iPhone and iPad entries besides Ipad2, plus Ipad2 and both Android
    /// entries, as mobile; Pc, MacOs and Xbox are not.
    /// </summary>
    public enum ContentTargetPlatform
    {
        // Mobile first, PC second
        Ipad            = 0,    // = iPad1 and iPhone 3G/3GS
        Ipad2           = 1,
        Iphone4         = 2,
        Iphone3gs       = 3,
        Pc              = 4,
        MacOs           = 5,
        Xbox            = 6, // Post V1
        AndroidTablet   = 7,
        AndroidPhone    = 8
    }

    // Singleton
    private static ComputerInfo instance;

    /// <summary>
    /// Reports an error when no live instance exists, but still returns it.
    /// </summary>
    public static ComputerInfo Instance
    {
        get
        {
            if (!instance)
                AssertUtility.Error("ComputerInfo instance is not valid. ComputerInfo is probably missing from the scene.");

            return instance;
        }
    }

    /// <summary>
    /// Static, so it keeps its value across instances; it stays Pc unless the configuration names
    /// another supported platform.
    /// </summary>
    static ContentTargetPlatform pcStandaloneTargetPlatform = ContentTargetPlatform.Pc;

    /// <summary>
    /// Get the content target platform
    /// </summary>
    public ContentTargetPlatform TargetPlatform()
    {
        return pcStandaloneTargetPlatform;
    }

    public bool IsMobile(ContentTargetPlatform platform)
    {
        return (platform == ContentTargetPlatform.Ipad ||
            platform == ContentTargetPlatform.Ipad2 ||
            platform == ContentTargetPlatform.Iphone3gs ||
            platform == ContentTargetPlatform.Iphone4 ||
            platform == ContentTargetPlatform.AndroidPhone ||
            platform == ContentTargetPlatform.AndroidTablet);
    }

    public bool RunningOnMobile()
    {
        return IsMobile(TargetPlatform());
    }

    //Static uses of this class 
    //without having previously instanced it
    //would return false.
    public static bool IsValid()
    {
        // True only when an instance exists and its GameObject is named exactly ComputerInfo; a
        // destroyed instance also counts as missing.
        if (instance)
        {
            if (instance.name == "ComputerInfo")
                return true;
            else
                return false;
        }
        else
            return false;
    }

    /// <summary>
    /// Returns null when the SelectedPlatforms resource is missing. Each line holds a key and a
    /// value separated by one colon, both trimmed: "pc_standalone : PC" gives key pc_standalone and
    /// value PC. A duplicate key makes Dictionary.Add throw, and the keys editor and pc_standalone
    /// must both be present.
    /// </summary>
    public static Dictionary<string, string> LoadSelectedPlatforms()
    {
        Dictionary<string, string> selectedPlatformsDict = null;

        TextAsset configFile = (TextAsset)Resources.Load("SelectedPlatforms");
        if (configFile != null)
        {
            selectedPlatformsDict = new Dictionary<string, string>();

            StreamReader reader = new StreamReader(new MemoryStream(configFile.bytes));
            // Peek returns -1 at the end of the stream, so every line is read, including blank
            // ones, which fail the format check.
            while (reader.Peek() >= 0)
            {
                string line = reader.ReadLine();
                string[] lineParts = line.Split(':');

                AssertUtility.Check(lineParts.Length == 2, "Assets/Configuration/SelectedPlatforms.txt: invalid format");

                selectedPlatformsDict.Add(lineParts[0].Trim(), lineParts[1].Trim());
            }

            AssertUtility.Check(selectedPlatformsDict.ContainsKey("editor"), "Assets/Configuration/SelectedPlatforms.txt: invalid format");
            AssertUtility.Check(selectedPlatformsDict.ContainsKey("pc_standalone"), "Assets/Configuration/SelectedPlatforms.txt: invalid format");
        }

        return selectedPlatformsDict;
    }

    void Awake()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(this);

        if (instance != null)
            AssertUtility.Error("You can have only one ComputerInfo in the scene!");
        else
            instance = this;

        // Must run before the log below and before Start, so both see the configured platform. An
        // unsupported platform name throws from here and ends Awake early.
        LoadConfiguration();

        // Get user settings so that we know if the user has interacted with this machine before or not
        UserSettings.Load();

        Debug.Log("Platform: " + TargetPlatform());
    }

    private void Start()
    {
        InitializeVisualQuality();
    }

    private void LoadConfiguration()
    {
        Dictionary<string, string> selectedPlatforms = LoadSelectedPlatforms();
        // The configuration is used only when it holds exactly two entries; otherwise the default
        // Pc remains.
        if ((selectedPlatforms != null) && (selectedPlatforms.Count == 2))
        {
            pcStandaloneTargetPlatform = PlatformFromString(selectedPlatforms["pc_standalone"]);
        }
    }

    /// <summary>
    /// Case-sensitive and knows only PC, iPhone3GS, iPhone4 and iPad; any other string throws
    /// ArgumentException.
    /// </summary>
    private ContentTargetPlatform PlatformFromString(string platform)
    {
        switch (platform)
        {
            case "PC":
                return ContentTargetPlatform.Pc;

            case "iPhone3GS":
                return ContentTargetPlatform.Iphone3gs;

            case "iPhone4":
                return ContentTargetPlatform.Iphone4;

            case "iPad":
                return ContentTargetPlatform.Ipad;

            default:
                throw new System.ArgumentException("PlatformFromString: unsupported platform: " + platform);
        }
    }

    /// <summary>
    /// PC builds outside the editor load and apply stored visual settings, while the editor keeps
    /// its current quality. Mobile platforms get the Simple level, and others such as MacOs or Xbox
    /// only report an error.
    /// </summary>
    private void InitializeVisualQuality()
    {
        ContentTargetPlatform platform = TargetPlatform();

        if (platform == ContentTargetPlatform.Pc)
        {
            if (!Application.isEditor)
            {
                VisualSettings vs = VisualSettings.FindVisualSettings();
                vs.Load();
                vs.ApplySettings();
            }
        }
        else if (IsMobile(platform))
        {
            QualitySettings.currentLevel = QualityLevel.Simple;
        }
        else
        {
            AssertUtility.Error("Quality level not defined for platform: " + platform.ToString());
        }
    }
}
#endregion
