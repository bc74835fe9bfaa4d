using UnityEngine;

/// <summary>
/// Used to find the SunLance "gun" location.
/// </summary>
public class SunLanceHost : MonoBehaviour
{
	// Intentially empty
}
