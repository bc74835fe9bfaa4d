/*
 * Holds string key-value pairs and named child nodes in two dictionaries; Child returns null for
 * an unknown name, and Value returns an empty string for an unknown key or a stored null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigNode : MonoBehaviour
{
    private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
    private Dictionary<string, ConfigNode> childNodes = new Dictionary<string, ConfigNode>();

	void Populate ()
	{
	    keyValuePairs.Add("foffa","poowas");

	}
	
    private ConfigNode Child(string childName)
    {
        ConfigNode result;
        childNodes.TryGetValue(childName, out result);

        return result;
    }

    private string Value(string key)
    {
        string result = string.Empty;
        keyValuePairs.TryGetValue(key, out result);

        return result ?? string.Empty;

    }
}
