using System;
using UnityEngine;


/// <summary>
/// Serializable so the Unity inspector can edit lists of these; wave and cost are read by the
/// arcade spawner.
/// </summary>
[Serializable]
public class ArcadeEnemy
{
	/*Alien prefab*/
	[SerializeField]
	public GameObject alienPrefab;
	/*Cost of the Alien*/
	[SerializeField]
	public int cost;
	/*Which wave of spawner it should be in*/
	[SerializeField]
	public int wave;
	/*Spawn interval*/
	[SerializeField]
	public float spawnInterval;

}
