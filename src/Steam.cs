using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;

public class Steam : MonoBehaviour
{
    static Steam instance = null;
    public static Steam Instance
    {
        get
        {
            // Reports the error but still returns null, so callers can still fail on the result.
            // IsAvailable reads the field directly and reports nothing.
            if (instance == null)
            {
                AssertUtility.Error("Steam instance is not valid. Steam is probably missing from the scene.");
            }
            return instance;
        }
    }

    public static bool IsAvailable()
    {
        return instance != null && instance.SteamEnabled;
    }

    bool initStatus;

    // this variable will be true if user has access to
    // game if not (for example he had a pirated copy)
    public bool SteamEnabled
    {
        get
        {
            return initStatus;
        }
    }



    [DllImport("unity_steam")]
    private static extern bool init_status();

    [DllImport("unity_steam")]
    private static extern void run_callbacks();

    [DllImport("unity_steam")]
    private static extern int get_request_state(long handle);

    [DllImport("unity_steam")]
    private static extern ulong get_steam_id();

    [DllImport("unity_steam")]
    private static extern void activate_game_overlay(string name);

    [DllImport("unity_steam")]
    private static extern void activate_game_overlay_to_web_page(string url);

    // Leaderboards 
    [DllImport("unity_steam")]
    private static extern long request_leaderboard(string name);

    [DllImport("unity_steam")]
    private static extern long get_leaderboard(string name);

    [DllImport("unity_steam")]
    private static extern long request_entries(long leaderboardHandle, int rangeStart, int rangeEnd);

    [DllImport("unity_steam")]
    private static extern IntPtr get_entries();

    [DllImport("unity_steam")]
    private static extern long request_upload_leaderboard_score(long leaderboardHandle, int score);

    // Achievements
    [DllImport("unity_steam")]
    private static extern bool get_achievement_state(string name);

    [DllImport("unity_steam")]
    private static extern void set_achievement_state(string name, bool state);

    [DllImport("unity_steam")]
    private static extern IntPtr get_achievement_display_attribute(string name, string key);


    // Stats
    [DllImport("unity_steam")]
    private static extern long request_current_stats();
    
    [DllImport("unity_steam")]
    private static extern long request_store_stats();

    [DllImport("unity_steam")]
    private static extern void reset_all_stats(bool achievements_too);

    [DllImport("unity_steam")]
    private static extern int get_stat_int(string name);

    [DllImport("unity_steam")]
    private static extern void set_stat_int(string name, int value);

    [DllImport("unity_steam")]
    private static extern float get_stat_float(string name);

    [DllImport("unity_steam")]
    private static extern void set_stat_float(string name, float value);
    
    [DllImport("unity_steam")]
    private static extern bool is_game_overlay_active();


    [DllImport("unity_steam")]
    private static extern bool file_write(string filename, System.IntPtr data, int size);

    [DllImport("unity_steam")]
    private static extern int file_read(string filename, System.IntPtr data, int size);

    [DllImport("unity_steam")]
    private static extern int get_file_size(string filename);


    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // this instance will be controlled by global settings and should be persist in every scene
        // don't destroy on load will help us to prevent it.
        DontDestroyOnLoad(this);

        // if there is a instance and another found destroy
        if (instance != null)
        {
            AssertUtility.Error("You can have only one Steam in the scene!");
        }
        else
        {
            // Only the first Steam object becomes the shared instance. Later ones report an error
            // and are not registered.
            instance = this;
        }

        // Read once at load. SteamEnabled keeps this value for the life of the object.
        initStatus = init_status();

        Debug.Log("Steam " + initStatus.ToString());
    }

    void Start()
    {
    }




    public RequestState GetRequestState(long requestHandle)
    {
        RequestState r = (RequestState)get_request_state(requestHandle);
        // Only pending and ready pass silently. The error codes and any value the enum does not
        // name are logged, but still returned to the caller.
        if (r == RequestState.pending) return r;
        if (r == RequestState.ready) return r;
        Debug.Log("Steam error: " + r);
        return r;
    }

    // returns steam user id 
    public ulong GetSteamId()
    {
        return get_steam_id();
    }

    // Returns true if game overlay is active.
    public bool IsGameOverlayActive()
    {
        return is_game_overlay_active();
    }

    

    // Returns true if the achievements is unlocked.
    public bool GetAchievementState(string name)
    {
        return get_achievement_state(name);
    }

    // Set achievement and correct state will be send to server.
    public void SetAchievementState(string name, bool state)
    {

        set_achievement_state(name, state);
    }


    // Get display attribute. There are 
    /*
            name                    - 	The API name of the achievement.
            "name"                	- 	The localized display name.
            "desc"             		-	The localized achievement description.
            "hidden" 				-  	"0" if visible, "1" if hidden. This attribute can also be used to check if an achievement is hidden directly through GetAchievementDisplayAttribute instead of first using GetAchievement and then having to check pbHidden.
            "icon"                	- 	The name of the unachieved icon. The result from this API should be used to load a named image resource. This follows the same image loading API semantics as loaders that load images using a URL such as web browser engines, for example. The image name returned from this API should exactly match the downloaded image name in the game's cache. This API will not download an image if it is not already present in the cache. If the image is not already cached, you will get an empty string. If the image is already cached, you will get a string corresponding to that image's identifier. When you pass this identifier back to the image loading API, it will load the correct image. If the image was not previously cached, the load will fail.
            "icon_gray"           	- 	Same as "icon" but for the achieved icon.
            "icon_hover"         	- 	The icon to display when the user hovers their mouse over the achievement.

     */
    public string GetAchievementDisplayAttribute(string name, string key)
    {
        IntPtr attribute = get_achievement_display_attribute(name, key);
        // A zero pointer yields null rather than an empty string.
        return Marshal.PtrToStringAnsi(attribute);
    }

    // Requests information about a leaderboard (only name is available, other function return stalled value until request enters)
    public long RequestLeaderboard(string leaderboardName)
    {
        return request_leaderboard(leaderboardName);
    }

    // Returns leaderboard Handle addres. Could be 0 if leaderboard is not available or request is not send or the leaderboard do not exist
    // 0xffffffffffffffff if SteamUserStats interface not inited.
    public long GetLeaderboard(string leaderboardName)
    {
        // The "not inited" value 0xffffffffffffffff reads back as -1 in this signed long.
        return get_leaderboard(leaderboardName);
    }

    // Request leaderboard data, range from(including) to(include)
    // info: you need to check request status eg. RequestState.ready before you call this function.
    public long RequestEntries(long leaderboardHandle, int rangeStart, int rangeEnd)
    {
        // The returned handle can be polled with GetRequestState.
        return request_entries(leaderboardHandle, rangeStart, rangeEnd);
    }

    // Send player score. Score is send only if higher then player score allready set on the server.
    public long UploadLeaderboardScore(long leaderboardHandle, int score)
    {
        return request_upload_leaderboard_score(leaderboardHandle, score);
    }



    /// <summary>
    /// Marshals the native entry list and logs each entry before returning it.
    /// </summary>
    List<string> GetEntries()
    {
        System.IntPtr arrayPtr = get_entries();
        var strings = GetStringList(arrayPtr);


        Debug.Log("GetEntries:");
        for (int i = 0; i < strings.Count; i++)
        {
            Debug.Log(strings[i]);
        }

        return strings;
    }

    public long RequestCurrentStats()
    {
        return request_current_stats();
    }

    public long RequestStoreStats()
    {
        return request_store_stats();
    }

    // resets all user stats
    // achievements_to = if true achievements will be rested as well.
    public void ResetAllStats(bool achievements_too)
    {
        reset_all_stats(achievements_too);
    }



    public int GetStatInt(string name)
    {
        return get_stat_int(name);
    }

    public void SetStatInt(string name, int value)
    {
        set_stat_int(name, value);
    }

    public float GetStatFloat(string name)
    {
        return get_stat_float(name);
    }

    public void SetStatFloat(string name, float value)
    {
        set_stat_float(name, value);
    }


    /// helper function returns arrat of marshaled strings from array of char*[] array.
    private List<string> GetStringList(System.IntPtr array)
    {
        List<string> results = new List<string>();

        int size = 0;
        // Reads a native array of char pointers that ends with a null pointer, stepping
        // IntPtr.Size bytes per slot. With three strings on a 64-bit process it reads offsets 0,
        // 8, 16 and stops at the null in the slot at 24. A missing terminating null would keep
        // reading past the array.
        System.IntPtr strPtr = Marshal.ReadIntPtr(array, size);
        while (strPtr != IntPtr.Zero)
        {
            string str = Marshal.PtrToStringAnsi(strPtr);
            results.Add(str);

            size += IntPtr.Size;

            strPtr = Marshal.ReadIntPtr(array, size);
        }

        return results;
    }

    // Update is called once per frame
    void Update()
    {
        // Native callbacks are pumped once per frame, and only when init succeeded.
        if (initStatus)
        {
            run_callbacks();
        }
    }

    public bool FileWrite(string filename, byte[] data)
    {
        // data must hold at least one element, because its first element sizes the native buffer.
        int size = Marshal.SizeOf(data[0]) * data.Length;
        IntPtr pnt = Marshal.AllocHGlobal(size);
        Marshal.Copy(data, 0, pnt, data.Length);

        // The buffer is freed right after this call returns, so it only exists for the write.
        bool write = file_write(filename, pnt, size);

        Marshal.FreeHGlobal(pnt);
        return write;
    }

    public int FileRead(string filename, byte[] data)
    {
        // data must hold at least one element, because its first element sizes the native buffer.
        // With a byte array this is 1 × Length.
        int size = Marshal.SizeOf(data[0]) * data.Length;
        IntPtr pnt = Marshal.AllocHGlobal(size);
        // The caller's bytes are copied in first, so any part of the buffer the native read does
        // not fill still holds the caller's original bytes.
        Marshal.Copy(data, 0, pnt, data.Length);

        int sizeRead = file_read(filename, pnt, size);

        // The whole buffer is copied back whatever sizeRead is. Only the first sizeRead bytes come
        // from the file.
        Marshal.Copy(pnt, data, 0, data.Length);

        // The native buffer lives only for the duration of the call and is freed here.
        Marshal.FreeHGlobal(pnt);
        return sizeRead;
    }

    public int GetFileSize(string filename)
    {
        return get_file_size(filename);
    }

    // Activates the Steam overlay to a specific dialog.
    // see: https://partner.steamgames.com/doc/api/ISteamFriends#ActivateGameOverlay
    // pchDialog
    // "Friends"
    // "Community"
    // "Players"
    // "Settings"
    // "OfficialGameGroup"
    // "Stats"
    // "Achievements" 
    public void ActivateGameOverlay(string name)
    {
        activate_game_overlay(name);
    }

    // Activates Steam overlay web browser directly to the specified URL. 
    // see: https://partner.steamgames.com/doc/api/ISteamFriends#ActivateGameOverlayToWebPage   
    public void ActivateGameOverlayToWebPage(string url)
    {
        activate_game_overlay_to_web_page(url);
    }

    /// <summary>
    /// Values from zero upward are progress states. Negative values are errors.
    /// </summary>
    public enum RequestState
    {
        pending = 0,
        ready = 1,

        // errors
        ioError = -1,
        notFound = -2,
    }
}
