/*
 * Stores saved progress as text lines of the form "Type name = value", encrypts them with Rijndael
 * and prefixes a 32-byte SHA-256 hash of the plain text. Each getter and setter, plus Save and
 * HasKey, first calls LoadData. LoadData reads the Steam cloud copy when Steam and cloud saving
 * are enabled, and otherwise or on failure the local Progress.dat. SaveData writes to the cloud or
 * local choice made at save time. A missing, short, undecryptable or hash-mismatched file leaves
 * the dictionaries empty and is only logged, and the next save overwrites it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Static store of bools, ints and strings. It is loaded lazily on the first read or change, and
/// written out whole on each change while autoSave is on.
/// </summary>
public class GameProgress
{
    /// <summary>
    /// Shared by EncryptAndHash and LoadData. RijndaelManaged needs the IV to match its 16-byte
    /// block and the key to be 16, 24 or 32 bytes, and any change makes existing saves fail to
    /// decrypt.
    /// </summary>
    private static byte[] key = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_24_BYTES");
    private static byte[] rgbIV = Encoding.UTF8.GetBytes("IV_PLACEHOLDER16");

    /// <summary>
    /// Set at the start of LoadData, so loading is attempted only once per run, even when the file
    /// is missing or rejected.
    /// </summary>
    private static bool dataLoaded = false;

    /// <summary>
    /// Each type has its own dictionary, so one key may exist as a bool, an int and a string at the
    /// same time.
    /// </summary>
    private static Dictionary<string, bool> booleans = new Dictionary<string, bool>();
    private static Dictionary<string, int> integers = new Dictionary<string, int>();
    private static Dictionary<string, string> strings = new Dictionary<string, string>();

    /// <summary>
    /// When false, setters only change memory until Save, DeleteAll or a setter called after
    /// autoSave is turned back on writes everything.
    /// </summary>
    private static bool autoSave = true;

    /// <summary>
    /// Loads first so that saving before any read does not overwrite the file with empty
    /// dictionaries.
    /// </summary>
    public static void Save()
    {
        LoadData();
        SaveData();
    }

    public static void SetAutoSave(bool save)
    {
        autoSave = save;
    }

    public static void SetBool(string key, bool value)
    {
        // Loading before the assignment matters, because a later first load would replace this
        // value with the one from the file.
        LoadData();
        booleans[key] = value;

        if (autoSave)
            SaveData();
    }

    public static void SetInt(string key, int value)
    {
        LoadData();
        integers[key] = value;

        if (autoSave)
            SaveData();
    }

    public static void SetString(string key, string value)
    {
        // Newlines and double quotes are refused because each field is written as one line and
        // strings are wrapped in quotes. A null value throws on Contains.
        if (value.Contains("\n") || value.Contains("\""))
        {
            AssertUtility.Error("GameProgress: Unsupported characters in string value " + value);
        }
        else
        {
            LoadData();
            strings[key] = value;

            if (autoSave)
                SaveData();
        }
    }

    public static bool GetBool( string key )
    {
        return GetBool( key, false );
    }

    /// <summary>
    /// Missing keys return the default; the one-argument overloads use false, 0 and an empty
    /// string.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue)
    {
        LoadData();

        bool boolValue;
        if (booleans.TryGetValue(key, out boolValue))
            return boolValue;

        return defaultValue;
    }

    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        LoadData();

        int intValue;
        if (integers.TryGetValue(key, out intValue))
            return intValue;

        return defaultValue;
    }

    public static string GetString(string key)
    {
        return GetString(key, string.Empty);
    }

    public static string GetString(string key, string defaultValue)
    {
        LoadData();

        string stringValue;
        if (strings.TryGetValue(key, out stringValue))
            return stringValue;

        return defaultValue;
    }

    /// <summary>
    /// Looks in all three dictionaries, so it is true if the key exists with any of the three
    /// types.
    /// </summary>
    public static bool HasKey(string key)
    {
        LoadData();

        if (booleans.ContainsKey(key))
            return true;

        if (integers.ContainsKey(key))
            return true;

        if (strings.ContainsKey(key))
            return true;

        return false;
    }

    /// <summary>
    /// Clears without loading first and always writes, ignoring autoSave, so the stored copy
    /// becomes empty.
    /// </summary>
    public static void DeleteAll()
    {
        booleans.Clear();
        integers.Clear();
        strings.Clear();

        SaveData();
    }

    private static void LoadData()
    {
        if (!dataLoaded)
        {
            dataLoaded = true;

            int bytesRead = 0;
            byte[] loadData = null;
            bool readFromCloud = false;

            // Cloud data is used only when at least 32 bytes, the size of the hash, were read;
            // otherwise the local file is tried.
            if (Steam.IsAvailable() && UserSettings.UseSteamCloud)
            {
                String filename = "Progress.dat";
                int size = Steam.Instance.GetFileSize(filename);

                if (size > 0)
                {
                    loadData = new byte[size];
                    bytesRead = Steam.Instance.FileRead(filename, loadData);

                    if (bytesRead >= 32 )
                    {
                        readFromCloud = true;
                        UnityEngine.Debug.Log("Progress.dat read from Steam cloud");
                    }
                    else
                    {
                        UnityEngine.Debug.Log("Progress.dat read from Steam cloud failed");
                    }
                }
            }

            if (!readFromCloud)
            {
                string filename = DataFile();

                if (!File.Exists(filename))
                {
                    UnityEngine.Debug.Log("Progress file not found");
                    return;
                }

                // Read may return fewer bytes than asked, so it loops until the whole file is read
                // or a read returns 0.
                FileStream fs = File.OpenRead(filename);

                loadData = new byte[fs.Length];
                int byteCount = (int)fs.Length;

                while (byteCount > 0)
                {
                    int nBytesRead = fs.Read(loadData, bytesRead, byteCount);
                    if (nBytesRead == 0)
                        break;

                    bytesRead += nBytesRead;
                    byteCount -= nBytesRead;
                }

                fs.Close();
            }

            // Fewer than 32 bytes cannot even hold the hash.
            if (bytesRead < 32)
            {
                UnityEngine.Debug.Log("Corrupted progress data file");
                return;
            }

            //the first 32 bytes hold the hash of the original data
            byte[] storedHash = new byte[32];
            Array.Copy(loadData, storedHash, 32);

            try
            {
                MemoryStream msDecrypt = new MemoryStream();
                SymmetricAlgorithm aes = new RijndaelManaged();
                // The CryptoStream writes plain text into msDecrypt. Close flushes the final block
                // and removes the padding, and ToArray still works on the closed MemoryStream. A
                // wrong key or damaged data typically fails here with CryptographicException.
                CryptoStream csDecrypt = new CryptoStream(msDecrypt, aes.CreateDecryptor(key, rgbIV), CryptoStreamMode.Write);
                csDecrypt.Write(loadData, 32, loadData.Length - 32);
                csDecrypt.Close();

                byte[] decryptedData = msDecrypt.ToArray();

                SHA256 sha = new SHA256Managed();
                byte[] hash = sha.ComputeHash(decryptedData);

                // The hash covers the decrypted plain text, as written by EncryptAndHash, so a
                // mismatch rejects the whole file.
                if (!CheckHash(hash, storedHash))
                {
                    UnityEngine.Debug.Log("Corrupted progress data file");
                    return;
                }

                string text = Encoding.UTF8.GetString(decryptedData);
                ReadDocument(text);
            }
            catch (CryptographicException)
            {
                // Only cryptographic errors are caught here; a parse error from ReadDocument, such
                // as a bad Int32 value, propagates to the caller.
                UnityEngine.Debug.LogError("Corrupted progress data file");
            }
        }
    }

    /// <summary>
    /// Compares the two 32-byte hashes byte by byte and returns false at the first difference.
    /// </summary>
    private static bool CheckHash(byte[] hash1, byte[] hash2)
    {
        AssertUtility.Check(hash1.Length == 32 && hash2.Length == 32, "Corrupted progress data file");

        for (int i = 0; i < 32; i++)
        {
            if (hash1[i] != hash2[i])
                return false;
        }

        return true;
    }

    private static void ReadDocument(string text)
    {
        // A null result from the parser loads nothing.
        List<SettingsFileParser.Line> lines = SettingsFileParser.ParseLines(text);
        if (lines != null)
            ParseDocument(lines);
    }

    /// <summary>
    /// Uses only assignment lines. The type names match what WriteField writes through
    /// GetType().Name (Boolean, Int32 and String); other types are skipped, and a repeated name
    /// keeps its last value.
    /// </summary>
    private static void ParseDocument(List<SettingsFileParser.Line> lines)
    {
        foreach (SettingsFileParser.Line line in lines)
        {
            if (line.lineType == SettingsFileParser.Line.LineType.Assignment)
            {
                if (line.type == "Boolean")
                {
                    booleans[line.name] = bool.Parse(line.value);
                }
                else if (line.type == "Int32")
                {
                    integers[line.name] = int.Parse(line.value);
                }
                else if (line.type == "String")
                {
                    //values are in the form "value" so we strip off the first and last characters of the string
                    if( line.value.Length >= 2 )
                        strings[line.name] = line.value.Substring(1, line.value.Length-2);
                }
            }
        }
    }

    /// <summary>
    /// Writes every entry: SetBool("done", true) and SetInt("coins", 5) yield "Boolean done = True"
    /// and "Int32 coins = 5". The whole text is then encrypted.
    /// </summary>
    private static void SaveData()
    {
        TextWriter writer = new StringWriter();

        foreach (KeyValuePair<string, bool> pair in booleans)
            WriteField<bool>(pair.Key, pair.Value, writer);

        foreach (KeyValuePair<string, int> pair in integers)
            WriteField<int>(pair.Key, pair.Value, writer);

        foreach (KeyValuePair<string, string> pair in strings)
            WriteStringField(pair.Key, pair.Value, writer);

        // The local folder is created even when saving to the cloud.
        Directory.CreateDirectory(ApplicationDataFolder());

        if (Steam.IsAvailable() && UserSettings.UseSteamCloud)
        {
            MemoryStream fs = new MemoryStream();
            EncryptAndHash(writer.ToString(), fs);

            byte[] saveData = fs.ToArray();

            string filename = "Progress.dat";
            // Only one copy is written: the cloud file when enabled, otherwise the local file.
            Steam.Instance.FileWrite(filename,  saveData);
        }
        else
        {
            string filename = DataFile();

            // FileMode.Create truncates an existing file, so the old save is replaced completely.
            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
            EncryptAndHash(writer.ToString(), fs);
            fs.Close();

            writer.Close();
        }
    }

    /// <summary>
    /// The output is 32 bytes of SHA-256 over the UTF-8 plain text, followed by the ciphertext.
    /// With RijndaelManaged's default CBC mode and PKCS7 padding, the ciphertext is a multiple of
    /// 16 bytes, so 40 bytes of text give 32 + 48 = 80 bytes.
    /// </summary>
    private static void EncryptAndHash(string text, Stream outStream)
    {
        MemoryStream msEncrypt = new MemoryStream();

        byte[] data = Encoding.UTF8.GetBytes(text);

        // Declare cryptographic stream with AES and write the data through it
        SymmetricAlgorithm aes = new RijndaelManaged();
        CryptoStream csEncrypt = new CryptoStream(msEncrypt, aes.CreateEncryptor(key, rgbIV), CryptoStreamMode.Write);
        csEncrypt.Write(data, 0, data.Length);
        csEncrypt.Close();

        byte[] encryptedData = msEncrypt.ToArray();

        //get the hash of the original data
        SHA256 sha = new SHA256Managed();
        byte[] hash = sha.ComputeHash(data);

        //write the hash
        outStream.Write(hash, 0, hash.Length);
        outStream.Write(encryptedData, 0, encryptedData.Length);
    }

    /// <summary>
    /// Wraps the value in double quotes, which ParseDocument strips again; the written type name
    /// stays String.
    /// </summary>
    private static void WriteStringField(string key, string value, TextWriter writer)
    {
        WriteField<string>(key, "\"" + value + "\"", writer);
    }

    /// <summary>
    /// The written type is the runtime type's short name, which ParseDocument matches when loading.
    /// </summary>
    private static void WriteField<T>(string key, T value, TextWriter writer)
    {
        writer.Write(value.GetType().Name);
        writer.Write(" ");
        writer.Write(key);
        writer.Write(" = ");
        writer.Write(value.ToString());
        writer.Write("\n");
    }

    /// <summary>
    /// A fixed folder under the user's local application data folder, used by DataFile and created
    /// by SaveData.
    /// </summary>
    public static string ApplicationDataFolder()
    {
       return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "/Minotec/Unstoppable Gorg/data";
    }

    public static string MacAppStoreCompliantApplicationDataFolder()
    {
        return System.Environment.GetEnvironmentVariable("HOME") + "/Library/Application Support/" + "com.minotec.unstoppablegorgmac" + "/data";
    }

    /// <summary>
    /// Uses the same file name as the cloud copy.
    /// </summary>
    public static string DataFile()
    {
        return ApplicationDataFolder() + "/Progress.dat";
    }

    public static string MacAppStoreCompliantDataFile()
    {
        return MacAppStoreCompliantApplicationDataFolder() + "/Progress.dat";
    }
}
