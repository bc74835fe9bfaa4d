/*
 * Defines a Unity component whose Awake hook has an empty body.
 */
using UnityEngine;

public class DataResetter : MonoBehaviour
{
	void Awake()
	{
	}
}
