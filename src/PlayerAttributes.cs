using UnityEngine;

/// <summary>
/// Player attributes.
/// </summary>
public enum PlayerAttributes : uint
{
	/// <summary>
	/// Alien occupies the upper 16 bits and Predator the lower 16, so the two values share no bits.
	/// </summary>
	Alien = 0xFFFF0000,

	Predator = 0x0000FFFF
}
