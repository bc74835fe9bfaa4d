/*
 * Sets prefab component fields from a text format of nested GameObject, Component and field
 * blocks, and can write that format from their current values. In LoadRemoteData mode, Start
 * begins a coroutine that downloads the data file, stores it locally and reads it, or reads an
 * earlier local copy when the download fails. A data file is a SHA-256 hash of the text followed
 * by the text encrypted with Rijndael. Reading decrypts, checks the hash, splits lines with
 * SettingsFileParser, builds a Block/Assignment tree by indentation, then matches names to
 * prefabs, children, components and fields through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Line = SettingsFileParser.Line;

public class PrefabDataManager : MonoBehaviour {
    /// <summary>
    /// Common base of the parse tree; its two kinds are told apart with as-casts in IsBlock,
    /// IsAssignment and IsBlockType.
    /// </summary>
    private class Node {
    }

    /// <summary>
    /// A line ending in a colon together with the lines indented under it; the root built by
    /// ParseLines has no line of its own.
    /// </summary>
    private class Block : Node {
        public Line line;
        public List<Node> children = new List<Node>();
    }

    /// <summary>
    /// A single "type name = value" line; it never has children.
    /// </summary>
    private class Assignment : Node {
        public Line line;

        public Assignment(Line line) {
            this.line = line;
        }
    }

    public enum EditorMode {
        WriteUnityData,
        ReadLocalFile,
        LoadRemoteFile
    }

    // set this to control runtime behaviour
    public enum StandaloneMode {
        /// <summary>
        /// Start loads nothing, so prefabs keep the values stored with them.
        /// </summary>
        UseUnityData,
        /// <summary>
        /// Start downloads dataUrl and falls back to a saved local copy.
        /// </summary>
        LoadRemoteData
    }
    public EditorMode editorMode = EditorMode.WriteUnityData;
    public List<GameObject> prefabs;
    /// <summary>
    /// Set into VersionManager at Start and replaced by a top-level dataVersion assignment in
    /// loaded data; WriteVersion puts it on the first line of written data.
    /// </summary>
    public int dataVersion = 1;

    public StandaloneMode standaloneMode = StandaloneMode.LoadRemoteData;
    public string dataUrl = "http://downloads.example/ug_beta/PrefabData.dat";

    /// <summary>
    /// Component type names, compared exactly with Type.Name, that WritePrefab leaves out.
    /// </summary>
    private HashSet<string> ignoreComponents = new HashSet<string>();
    /// <summary>
    /// Patterns, not plain names: Start compiles each one into ignoreObjectsRegex.
    /// </summary>
    private HashSet<string> ignoreObjects = new HashSet<string>();
    private List<Regex> ignoreObjectsRegex = new List<Regex>();

    private void Start() {
        // The inspector value applies until loaded data supplies its own.
        VersionManager.SetDataVersion(dataVersion);

        ignoreComponents.Add("Transform");
        ignoreComponents.Add("PackedSprite");
        ignoreComponents.Add("SphereCollider");
        ignoreComponents.Add("CapsuleCollider");
        ignoreComponents.Add("Rigidbody");
        ignoreComponents.Add("HealthCircle");
        ignoreComponents.Add("LodSelector");
        ignoreComponents.Add("MeshFilter");
        ignoreComponents.Add("MeshRenderer");
        ignoreComponents.Add("RankBadge");
        ignoreComponents.Add("SimpleSprite");
        ignoreComponents.Add("Animation");

        ignoreObjects.Add(".*Renderer");
        ignoreObjects.Add(".*Model");
        ignoreObjects.Add(".*Indicator");
        ignoreObjects.Add(".*Badge.*");
        ignoreObjects.Add("HealthBar");
        ignoreObjects.Add("HealthCircle");
        ignoreObjects.Add("Particle System");
        ignoreObjects.Add("GasRocket_body");
        ignoreObjects.Add("RankBadge1");
        ignoreObjects.Add("WeaponRangeIndicator");
        ignoreObjects.Add("RayPivot");
        ignoreObjects.Add("Money");
        ignoreObjects.Add("FireExplosion");

        // Regex.IsMatch is unanchored, so each pattern matches anywhere in a name: "Money" also
        // skips "MoneyPile", and ".*Renderer" behaves the same as "Renderer".
        foreach (string item in ignoreObjects) {
            var regex = new Regex(item);
            ignoreObjectsRegex.Add(regex);
        }

        if(standaloneMode == StandaloneMode.LoadRemoteData) {
            if (dataUrl != String.Empty) {
                // Runs as a coroutine, so loaded values reach the prefabs some frames after Start
                // returns.
                StartCoroutine(GetWebData(dataUrl));
            } else {
                Debug.LogWarning("Data URL not defined");
            }
        }
    }

    public string ApplicationDataFolder() {
        string appDataLocal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        return appDataLocal + "/Minotec/Unstoppable Gorg/data";
    }

    public string ExternalDataFile() {
        return ApplicationDataFolder() + "/PrefabData.dat";
    }

    /// <summary>
    /// On success the download is saved before being read, so a copy is on disk as the fallback for
    /// a later failed download; either way it reads the saved file rather than the bytes in memory.
    /// </summary>
    private IEnumerator GetWebData(string url) {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null) {
            UnityEngine.Debug.Log("Remote data loaded");

            // CreateDirectory returns without error when the folder already exists.
            Directory.CreateDirectory(ApplicationDataFolder());
            WriteData(www.bytes, ExternalDataFile());
            ReadDataFile(ExternalDataFile());
        } else {
            Debug.LogWarning("Failed to load remote data file: " + www.error);
            if (File.Exists(ExternalDataFile())) {
                Debug.Log("Using local copy");
                ReadDataFile(ExternalDataFile());
            } else {
                Debug.Log("Local data not found");
            }
        }
    }

    /// <summary>
    /// Clears a read-only flag first, since File.Create cannot overwrite a read-only file;
    /// File.Create truncates an existing file.
    /// </summary>
    private void WriteData(byte[] data, string file) {
            if (File.Exists(file)) {
                FileInfo fi = new FileInfo(file);
                fi.IsReadOnly = false;
            }

            FileStream fs = File.Create(file);
            fs.Write(data, 0, data.Length);
            fs.Close();
    }

    /// <summary>
    /// Returns true only when the file decrypted, passed the hash check and was handed to
    /// ReadString. Expects the layout WriteFiles produces: 32 bytes of SHA-256 over the plain UTF-8
    /// text, then that text encrypted.
    /// </summary>
    private bool ReadDataFile(string file) {
        FileStream fs = File.OpenRead(file);
        byte[] data = new byte[fs.Length];

        int numBytesToRead = (int)fs.Length;
        int numBytesRead = 0;
        // Read may return fewer bytes than asked, so this loops until the full length is read or
        // the stream ends early.
        while (numBytesToRead > 0) {
            // Read may return anything from 0 to numBytesToRead.
            int n = fs.Read(data, numBytesRead, numBytesToRead);
            // The end of the file is reached.
            if (n == 0)
                break;
            numBytesRead += n;
            numBytesToRead -= n;
        }
        fs.Close();

        // A file shorter than the 32-byte hash prefix is rejected before any decryption.
        if (numBytesRead < 32) {
            UnityEngine.Debug.Log("Invalid data file: " + file);
            return false;
        }

        byte[] fileHash = new byte[32];
        Array.Copy(data, fileHash, 32);
        try {
            MemoryStream ms = new MemoryStream();
            SymmetricAlgorithm sa = new System.Security.Cryptography.RijndaelManaged();
            byte[] key = System.Text.Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_24_BYTES");
            byte[] iv = System.Text.Encoding.UTF8.GetBytes("IV_PLACEHOLDER16");
            // Uses the same key and IV as WriteFiles; the decryptor writes plaintext into ms as
            // ciphertext is pushed through cs.
            CryptoStream cs = new CryptoStream(ms, sa.CreateDecryptor(key, iv), CryptoStreamMode.Write);
            cs.Write(data, 32, data.Length - 32);
            // Closing flushes the final block and strips padding; damaged data or a mismatched key
            // can surface here as the CryptographicException caught below.
            cs.Close();

            byte[] contentBytes = ms.ToArray();
            SHA256 sha = new System.Security.Cryptography.SHA256Managed();
            // The hash covers the decrypted bytes, so it confirms the text equals what WriteFiles
            // hashed.
            byte[] contentsHash = sha.ComputeHash(contentBytes);

            if (!CheckHash(contentsHash, fileHash)) {
                UnityEngine.Debug.Log("File " + file + " failed hash check");
                return false;
            }

            string contents = System.Text.Encoding.UTF8.GetString(contentBytes);
            ReadString(contents);
            return true;
        } catch (CryptographicException) {
            UnityEngine.Debug.LogError("Invalid data file");
            return false;
        }
    }

    /// <summary>
    /// Byte-by-byte comparison of two SHA-256 digests; both must be 32 bytes.
    /// </summary>
    private bool CheckHash(byte[] hash1, byte[] hash2) {
        AssertUtility.Check(hash1.Length == 32 && hash2.Length == 32, "PrefabDataManager: invalid hash");

        for (int i = 0; i < 32; ++i) {
            if (hash1[i] != hash2[i]) return false;
        }

        return true;
    }

    /// <summary>
    /// Reads unencrypted text, such as the .txt written by WriteFiles, straight into ReadString.
    /// </summary>
    private void ReadFile(string file) {
        StreamReader sr = new System.IO.StreamReader(file);
        string content = sr.ReadToEnd();
        sr.Close();
        ReadString(content);
    }

    private void ReadString(string text) {
        // A null result from SettingsFileParser leaves every prefab untouched.
        List<Line> lines = SettingsFileParser.ParseLines(text);

        if (lines != null) {
            Block rootBlock = ParseLines(lines);
            ParseDocument(rootBlock);
        }
    }

    /// <summary>
    /// Only top-level GameObject blocks and the Int32 dataVersion assignment are acted on; other
    /// top-level nodes are passed over.
    /// </summary>
    private void ParseDocument(Block root) {
        foreach (Node node in root.children) {
            if(IsBlockType(node, "GameObject")) {
                Block nodeBlock = node as Block;

                GameObject prefab = null;
                // The first prefab with a matching name is used; null entries in the list are
                // skipped.
                foreach (GameObject check in prefabs) {
                    if (check != null && check.name == nodeBlock.line.name) {
                        prefab = check;
                        break;
                    }
                }

                if (prefab == null) {
                    UnityEngine.Debug.LogError("Prefab " + nodeBlock.line.name + " is not set to be loaded");
                    continue;
                }

                LoadPrefab(node, prefab);
            } else if(IsAssignment(node)) {
                Assignment assignment = node as Assignment;
                if(assignment.line.type == "Int32" && assignment.line.name == "dataVersion") {
                    // int.Parse throws on a non-numeric value, which ends this pass before the
                    // remaining nodes.
                    dataVersion = int.Parse(assignment.line.value);
                    VersionManager.SetDataVersion(dataVersion);
                }
            }
        }
    }

    /// <summary>
    /// Applies one GameObject block: Component blocks go to LoadComponent, nested GameObject blocks
    /// recurse into the direct child of that name. Only immediate children are searched, so nesting
    /// in the file must mirror the hierarchy.
    /// </summary>
    private void LoadPrefab(Node node, GameObject prefab) {
        if(IsBlockType(node, "GameObject")) {
            Block nodeBlock = node as Block;
            foreach (Node childNode in nodeBlock.children) {
                if(IsBlockType(childNode, "Component")) {
                    LoadComponent(childNode, prefab);
                } else if(IsBlockType(childNode, "GameObject")) {
                    Block childBlock = childNode as Block;

                    GameObject childPrefab = null;
                    // The loop does not stop at a match, so when several children share a name the
                    // last one is used.
                    for (int i = 0; i < prefab.transform.childCount; ++i) {
                        var child = prefab.transform.GetChild(i);
                        if(child.gameObject.name == childBlock.line.name) {
                            childPrefab = child.gameObject;
                        }
                    }

                    if(childPrefab != null) {
                        LoadPrefab(childNode, childPrefab);
                    } else {
                        UnityEngine.Debug.LogError(childBlock.line.name + " is not child of " + prefab.name);
                    }
                } else {
                    UnityEngine.Debug.LogError("Expected GameObject or Component");
                }
            }
        } else {
            UnityEngine.Debug.LogError("Expected GameObject");
        }
    }

    /// <summary>
    /// Looks up the component by the type name in the block header and applies each child:
    /// assignments as primitive fields, blocks as nested objects. A missing component logs once and
    /// abandons the whole block.
    /// </summary>
    private void LoadComponent(Node node, GameObject prefab) {
        Block nodeBlock = node as Block;
        foreach (Node childNode in nodeBlock.children) {
            var component = prefab.GetComponent(nodeBlock.line.name);
            if (component == null) {
                UnityEngine.Debug.LogError(nodeBlock.line.name + " is not component of " + prefab.name);
                return;
            }

            if (IsAssignment(childNode)) {
                LoadPrimitive(childNode, component);
            } else if (IsBlock(childNode)) {
                LoadDataType(childNode, component);
            } else {
                UnityEngine.Debug.LogError("Expected assignment");
            }
        }
    }

    /// <summary>
    /// Finds the field named by the block header, where type and name must both match, and applies
    /// the block's children to the object held in that field, recursing for deeper blocks. An
    /// unknown field is logged and its whole subtree skipped.
    /// </summary>
    private void LoadDataType(Node node, object obj) {
        Block nodeBlock = node as Block;
        var field = FindField(nodeBlock.line.type, nodeBlock.line.name, obj.GetType());
        if (field == null) {
            Debug.Log("No match: " + nodeBlock.line.name);
            return;
        }

        var value = field.GetValue(obj);
        foreach (var childNode in nodeBlock.children) {
            if (IsAssignment(childNode)) {
                LoadPrimitive(childNode, value);
            } else if (IsBlock(childNode)) {
                LoadDataType(childNode, value);
            }
        }
    }

    /// <summary>
    /// Only Boolean, Single and Int32 fields are set; a matched field of any other type is left as
    /// it is, with no message. Single uses the invariant culture, so "2.5" reads the same in every
    /// locale, matching how WriteField writes it.
    /// </summary>
    private void LoadPrimitive(Node node, object obj) {
        var line = (node as Assignment).line;
        var field = FindField(line.type, line.name, obj.GetType());
        if (field != null) {
            if (field.FieldType.Name == "Boolean") {
                // bool.Parse accepts "True" and "False" in any letter case, the form
                // Convert.ToString writes.
                bool value = bool.Parse(line.value);
                field.SetValue(obj, value);
            } else if (field.FieldType.Name == "Single") {
                float value = float.Parse(line.value, CultureInfo.InvariantCulture);
                field.SetValue(obj, value);
            } else if (field.FieldType.Name == "Int32") {
                int value = int.Parse(line.value);
                field.SetValue(obj, value);
            }
        } else {
            Debug.Log("No match: " + line.name);
        }
    }

    /// <summary>
    /// Matches on field name and on the short type name (FieldType.Name, e.g. "Single" for float),
    /// which is how WriteField labels fields. GetFields does not return private fields declared on
    /// base classes, so the search walks up base types and stops below System.Object.
    /// </summary>
    private FieldInfo FindField(string type, string name, Type componentType) {
        var bindingFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic;
        var fields = componentType.GetFields(bindingFlags);
        foreach (var field in fields) {
            if (field.Name == name && field.FieldType.Name == type)
                return field;
        }

        if (componentType.BaseType != typeof(object)) {
            return FindField(type, name, componentType.BaseType);
        }

        return null;
    }

    private bool IsAssignment(Node node) {
        return (node as Assignment) != null;
    }

    private bool IsBlock(Node node) {
        return (node as Block) != null;
    }

    private bool IsBlockType(Node node, string type) {
        Block block = node as Block;
        if(block != null) {
            return block.line.type == type;
        }
        return false;
    }

    /// <summary>
    /// Prints a tree back out in the same text format, four spaces per level. The root Block has no
    /// line, so its children stay at the caller's indent instead of gaining a level.
    /// </summary>
    private void WriteNode(Node node, string indent, TextWriter writer) {
        if (node == null) return;

        Assignment assignment = node as Assignment;
        if(assignment != null) {
            writer.WriteLine(indent + assignment.line.type + " " + assignment.line.name + " = " + assignment.line.value);
            return;
        }

        Block block = node as Block;
        if(block != null) {
            string childIndent;
            if(block.line != null) {
                writer.WriteLine(indent + block.line.type + " " + block.line.name + ":");
                childIndent = indent + "    ";
            } else {
                childIndent = indent;
            }

            foreach (var item in block.children) {
                WriteNode(item, childIndent, writer);
            }
            return;
        }
    }

    /// <summary>
    /// Builds the root Block: top-level assignments are kept in order and every other line must
    /// start a block. A line that is neither, or a block whose parse fails, ends parsing and the
    /// nodes gathered so far are returned.
    /// </summary>
    private Block ParseLines(List<Line> lines) {
        int position = 0;
        Block root = new Block();
        while (true) {
            if (position >= lines.Count) break;

            if (lines[position].lineType == Line.LineType.Assignment) {
                root.children.Add(new Assignment(lines[position]));
                ++position;
                continue;
            }

            // Passed indent 0, so a top-level block's children must sit at exactly four spaces;
            // the start line's own indent is not checked.
            Block block = ParseBlock(lines, ref position, 0);
            if (block != null) {
                root.children.Add(block);
            } else {
                break;
            }
        }

        return root;
    }

    /// <summary>
    /// Parses the block at position and leaves position on the first line after it. Children must
    /// be indented exactly blockIndent + 4; a shallower line ends the block, and any other line is
    /// a syntax error returning null. Example: "GameObject Ship:" at 0, "    Component Engine:" at
    /// 4, "        Single speed = 2" at 8.
    /// </summary>
    private Block ParseBlock(List<Line> lines, ref int position, int blockIndent) {
        Block node = new Block();

        // check that
        //   1) there is a valid block start in current position
        if (position >= lines.Count || lines[position].lineType != Line.LineType.BlockStart) {
            return null;
        }

        // The true indentation of child nodes
        int nodeIndent = blockIndent + 4;

        node.line = lines[position];
        position++;
        while (position < lines.Count) {
            Line line = lines[position];

            if (line.lineType == Line.LineType.BlockStart && line.indentLength == nodeIndent) {
                // The recursive call advances position past the whole child block.
                Block child = ParseBlock(lines, ref position, nodeIndent);
                node.children.Add(child);

            } else if (line.lineType == Line.LineType.Assignment && line.indentLength == nodeIndent) {
                node.children.Add(new Assignment(line));
                ++position;

            } else if (line.indentLength < nodeIndent) {
                // A sibling or parent-level line: stop without consuming it, so the caller sees it
                // next.
                break;

            } else {
                UnityEngine.Debug.LogError("Invalid syntax: " + line.sourceLine);
                return null;
            }
        }

        return node;
    }

    /// <summary>
    /// Writes fileNameBase.txt with the plain text and fileNameBase.dat in the layout ReadDataFile
    /// expects. Read-only flags are cleared first so both files can be overwritten.
    /// </summary>
    private void WriteFiles(string fileNameBase) {
        if (File.Exists(fileNameBase + ".txt")) {
            FileInfo f = new FileInfo(fileNameBase + ".txt");
            f.IsReadOnly = false;
        }

        if (File.Exists(fileNameBase + ".dat")) {
            FileInfo f = new FileInfo(fileNameBase + ".dat");
            f.IsReadOnly = false;
        }

        StringWriter composingWriter = new StringWriter();
        // The version line comes first, then each non-null prefab in list order.
        WriteVersion(composingWriter);

        foreach (var prefab in prefabs) {
            if (prefab != null) {
                WritePrefab(prefab, string.Empty, composingWriter);
            }
        }

        composingWriter.Close();

        // write .txt file
        String composedContents = composingWriter.ToString();
        StreamWriter dstWriter = new System.IO.StreamWriter(fileNameBase + ".txt");
        dstWriter.Write(composedContents);
        dstWriter.Close();

        // write .dat file
        MemoryStream ms = new MemoryStream();
        // The hash below is taken over these plain bytes, not over the ciphertext, so a reader
        // must decrypt before it can check it.
        byte[] data = System.Text.Encoding.UTF8.GetBytes(composedContents);
        SymmetricAlgorithm sa = new System.Security.Cryptography.RijndaelManaged();
        byte[] key = System.Text.Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_24_BYTES");
        // Must be 128 bits, 16 bytes
        byte[] iv = System.Text.Encoding.UTF8.GetBytes("IV_PLACEHOLDER16");
        CryptoStream cs = new CryptoStream(ms, sa.CreateEncryptor(key, iv), CryptoStreamMode.Write);
        cs.Write(data, 0, data.Length);
        // Closing writes the final padded block; ms.ToArray is complete only after this.
        cs.Close();
        byte[] encryptedData = ms.ToArray();

        SHA256 sha = new System.Security.Cryptography.SHA256Managed();
        byte[] hash = sha.ComputeHash(data);

        FileStream fs = File.Create(fileNameBase + ".dat");
        // 32 hash bytes first, then the ciphertext.
        fs.Write(hash, 0, hash.Length);
        fs.Write(encryptedData, 0, encryptedData.Length);
        fs.Close();
    }

    private void WriteVersion(TextWriter writer) {
        writer.WriteLine("Int32 dataVersion = " + dataVersion.ToString());
        writer.WriteLine(string.Empty);
    }

    /// <summary>
    /// Writes a GameObject header, its non-ignored components one level deeper, then recurses into
    /// non-ignored children one level deeper. A blank line follows each top-level prefab only,
    /// separating them in the text.
    /// </summary>
    private void WritePrefab(GameObject prefab, string indent, TextWriter writer) {
        writer.WriteLine(indent + "GameObject " + prefab.name + ":");

        var components = prefab.GetComponents(typeof(Component));
        foreach (var component in components) {
            if (ignoreComponents.Contains(component.GetType().Name))
                continue;

            WriteComponent(component, indent + "    ", writer);
        }

        for (int i = 0; i < prefab.transform.GetChildCount(); ++i) {
            var child = prefab.transform.GetChild(i);
            if (IsIgnoredObject(child.gameObject.name))
                continue;

            WritePrefab(child.gameObject, indent + "    ", writer);
        }

        if (indent == string.Empty) {
            writer.WriteLine(string.Empty);
        }
    }

    private bool IsIgnoredObject(string name) {
        foreach (var regex in ignoreObjectsRegex) {
            if (regex.IsMatch(name))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Header at indent; WriteClass adds a further four spaces for the fields.
    /// </summary>
    private void WriteComponent(Component component, string indent, TextWriter writer) {
        Type componentType = component.GetType();
        writer.WriteLine(indent + "Component " + componentType.Name + ":");
        WriteClass(componentType, component, indent, writer);
    }

    /// <summary>
    /// Writes the fields declared on type after recursing to its base types, so inherited fields
    /// come first, most basic type first. Recursion stops at a type whose base is System.Object.
    /// </summary>
    private void WriteClass(Type type, object obj, string indent, TextWriter writer) {
        if (type.BaseType != typeof(object)) {
            WriteClass(type.BaseType, obj, indent, writer);
        }

        // The base classes' fields are written above, so only this type's own are written here.
        var bindingFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        FieldInfo[] fields = type.GetFields(bindingFlags);
        foreach (FieldInfo field in fields) {
            if (SerializeField(field)) {
                WriteField(field, obj, indent + "    ", writer);
            }
        }
    }

    /// <summary>
    /// Null values are skipped, and strings count as primitive but are never written. Int, bool and
    /// float use the invariant culture; a [Serializable] class or struct becomes a block header
    /// whose fields are written one level deeper.
    /// </summary>
    private void WriteField(FieldInfo field, object obj, string indent, TextWriter writer) {
        object value = field.GetValue(obj);
        if (value != null) {
            if (IsPrimitive(field.FieldType)) {
                if (field.FieldType != typeof(string))
                    writer.WriteLine(indent + field.FieldType.Name + " " + field.Name + " = " + Convert.ToString(value, CultureInfo.InvariantCulture));
            } else if (SerializeType(field.FieldType)) {
                writer.WriteLine(indent + field.FieldType.Name + " " + field.Name + ":");
                WriteClass(field.FieldType, value, indent, writer);
            }
        }
    }

    /// <summary>
    /// The types WriteField treats as one-line values; string is included so string fields are
    /// never written as nested blocks.
    /// </summary>
    private bool IsPrimitive(Type type) {
        return type == typeof(int) || type == typeof(bool) || type == typeof(float) || type == typeof(string);
    }

    /// <summary>
    /// True only when the type itself carries [Serializable]; the attribute type must match
    /// exactly.
    /// </summary>
    private bool SerializeType(Type type) {
        var customAttributes = type.GetCustomAttributes(true);
        foreach (var attribute in customAttributes) {
            if (attribute.GetType() == typeof(System.SerializableAttribute)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Attributes must equal Public exactly, so a public field with any further flag, such as
    /// InitOnly for readonly, falls through to the [SerializeField] check; non-public fields are
    /// kept only with [SerializeField].
    /// </summary>
    private bool SerializeField(FieldInfo field) {
        if (field.Attributes == FieldAttributes.Public) {
            return true;
        }

        var customAttributes = field.GetCustomAttributes(true);
        foreach (var attribute in customAttributes) {
            if (attribute.GetType() == typeof(UnityEngine.SerializeField)) {
                return true;
            }
        }
        return false;
    }
}
