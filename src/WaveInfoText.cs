/*
 * Serialized timing and prefab for one wave info popup; the instance and instantiated flag are
 * runtime-only.
 */
using System;
using UnityEngine;

[Serializable]
public class WaveInfoText
{
	[NonSerialized]
	public GameObject waveInfoInstance;
	[NonSerialized]
	public bool instantiated;
	[SerializeField]
	public float launchTime = 10.0f;
	[SerializeField]
	public float lifeTime = 12.0f;
	[SerializeField]
	public GameObject waveInfoPrefab;
}
