using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lookups over the transform hierarchy and over tagged objects.
/// </summary>
public static class TransformUtility
{
	/** Full hierarchy path of the object, e.g. "Level/Environment/Orbits". */
	public static string ComposeFullName(GameObject gameObject)
	{
		if (!gameObject)
			return "<null>";

		string fullName = gameObject.name;
		for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent)
			fullName = parent.name + "/" + fullName;
		return fullName;
	}

	/** Depth-first search of the parent's descendants for the first one with the given name. */
	public static GameObject FindChildRecursive(GameObject parent, string name)
	{
		foreach (Transform child in parent.transform)
		{
			if (child.name == name)
				return child.gameObject;

			GameObject found = FindChildRecursive(child.gameObject, name);
			if (found)
				return found;
		}
		return null;
	}

	public static GameObject GetChildRecursive(GameObject parent, string name)
	{
		return FindChildRecursive(parent, name);
	}

	/** The component T of the named descendant, or null when there is no such descendant or component. */
	public static T FindChildWithComponent<T>(GameObject parent, string name) where T : Component
	{
		GameObject child = FindChildRecursive(parent, name);
		return child ? child.GetComponent<T>() : null;
	}

	public static T GetChildComponentRecursive<T>(GameObject parent, string name) where T : Component
	{
		return FindChildWithComponent<T>(parent, name);
	}

	/** Calls the action for each child, and for their children too when recursive. */
	public static void IterateChildren(GameObject parent, Action<GameObject> action, bool recursive)
	{
		foreach (Transform child in parent.transform)
		{
			action(child.gameObject);
			if (recursive)
				IterateChildren(child.gameObject, action, true);
		}
	}

	/** Active objects with the tag within range of the position, except the ignored one. */
	public static GameObject[] TaggedGameObjectsInRange(Vector3 position, float range, string tag, GameObject ignore)
	{
		List<GameObject> inRange = new List<GameObject>();
		foreach (GameObject tagged in GameObject.FindGameObjectsWithTag(tag))
		{
			if (tagged != ignore && Vector3.Distance(position, tagged.transform.position) <= range)
				inRange.Add(tagged);
		}
		return inRange.ToArray();
	}

	/** The nearest active object with the tag, except the ignored one; null when there is none. */
	public static GameObject ClosestGameobjectWithTag(Vector3 position, string tag, GameObject ignore)
	{
		GameObject closest = null;
		float closestDistance = Mathf.Infinity;
		foreach (GameObject tagged in GameObject.FindGameObjectsWithTag(tag))
		{
			float distance = Vector3.Distance(position, tagged.transform.position);
			if (tagged != ignore && distance < closestDistance)
			{
				closest = tagged;
				closestDistance = distance;
			}
		}
		return closest;
	}
}
