/*
 * Draws a row of five stars as a rating, in one of two styles. Awake creates five full, five empty
 * and five alien stars, all hidden and placed in matching pairs of positions. ShowAlienStars and
 * ShowSatelliteStars then switch on the right mix. Both show methods index the arrays that Awake
 * fills, so they work only after Awake has run.
 */
using UnityEngine;

public class FactionStat : MonoBehaviour
{	
	private const int starAmount = 5;
	
	[SerializeField]
	private GameObject fullStarPrefab;
	[SerializeField]
	private GameObject emptyStarPrefab;
	[SerializeField]
	private GameObject alienStarPrefab;
	
	/// <summary>
	/// Position of the first star; each further star is 70 units to the right.
	/// </summary>
	private	Vector3 starsOffset = new Vector3(40, 8,0);
	private	GameObject[] fullStars = new GameObject[starAmount];
	private	GameObject[] alienStars = new GameObject[starAmount];
	private	GameObject[] emptyStars = new GameObject[starAmount];

	/// <summary>
	/// Shows alien stars for the first fullStarAmount places and hides everything else: 3 shows
	/// three alien stars and two blank places. Any value of 5 or more fills the row.
	/// </summary>
	public void ShowAlienStars(int fullStarAmount)
	{
		for(int i = 0; i<starAmount; i++) {
			
				if (i < fullStarAmount) {
					alienStars[i].active = true;
					emptyStars[i].active = false;
					fullStars[i].active = false;
				}
				else {
					alienStars[i].active = false;
					fullStars[i].active = false;
					emptyStars[i].active = false;
				}
			}
	}
	
	/// <summary>
	/// Full stars fill the first fullStarAmount places, empty stars fill up to maxStars, and the
	/// rest stay blank. With full = 2 and max = 4 the row reads full, full, empty, empty, blank.
	/// </summary>
	public void ShowSatelliteStars(int fullStarAmount, int maxStars)
	{
		for (int i = 0; i < starAmount; i++) {

			alienStars[i].active = false;
			
			if (i < fullStarAmount) {
				fullStars [i].active = true;
				emptyStars [i].active = false;
			}
			else if (i < maxStars) {
				fullStars[i].active = false;
				emptyStars[i].active = true;
			}
			else {
				fullStars[i].active = false;
				emptyStars[i].active = false;
			}
		}
	}
	
	private void Awake()
	{
		for (int i = 0; i < starAmount; i++) {
			
			GameObject fullStar = (GameObject) Instantiate(fullStarPrefab);
			GameObject emptyStar = (GameObject) Instantiate(emptyStarPrefab);
			GameObject alienStar = (GameObject) Instantiate(alienStarPrefab);
			
			fullStar.transform.parent = this.transform;
			emptyStar.transform.parent = this.transform;
			alienStar.transform.parent = this.transform;
			
			// For i = 2 this gives (140, 0, 0) + (40, 8, 0) = (180, 8, 0); all three stars for a
			// place share that position, and only one is shown at a time.
			Vector3	vectorOffset = new Vector3(i * 70, 0, 0) + starsOffset;
			fullStar.transform.localPosition = vectorOffset;
			emptyStar.transform.localPosition = vectorOffset;
			alienStar.transform.localPosition = vectorOffset;
			
			fullStar.active = false;
			emptyStar.active = false;
			alienStar.active = false;
			
			fullStars[i] = fullStar;
			emptyStars[i] = emptyStar;
			alienStars[i] = alienStar;
		}
	}
}
