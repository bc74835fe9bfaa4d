/*
 * Sends the serialized damage as an ApplyTypedDamage message to every object tagged Satellite
 * every 0.53 seconds, until the component is destroyed.
 */
using UnityEngine;
using System.Collections;

public class RadiationModifier : MonoBehaviour {
	[SerializeField] private Damage damage = null;
	private const float RadiationDamageDelay = 0.53f;
	private bool doRadiation;
	// Use this for initialization
	public void Start () {
		StartCoroutine(DoRadiation());
	}
	
	void OnDestroy() {
		doRadiation = false;
	}
	
	IEnumerator DoRadiation() {
		doRadiation = true;
		Debug.Log("Level modifier added: radiation, damage: "+damage);
		var satellites = GameObject.FindGameObjectsWithTag("Satellite");
		while (doRadiation) {
			
			foreach (var satellite in satellites) {
				// Satellites destroyed since the last lookup compare as false in Unity and are
				// skipped.
				if(satellite) {
					satellite.SendMessage("ApplyTypedDamage", damage);
				}
			}
			yield return new WaitForSeconds(RadiationDamageDelay);
			//satellites might change in degradation or building
			satellites = GameObject.FindGameObjectsWithTag("Satellite");
		}
	}
}
