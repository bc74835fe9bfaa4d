using System;
using UnityEngine;

/*
 * RayRendererSprite.cs
 *
 * Renders a ray via sprites.
 */
public class RayRendererSprite : RayRenderer
{
	// *** Serialized fields *** //

	[SerializeField]
	private GameObject raySpriteHost;

	[SerializeField]
	private string raySourceSpriteName = "RaySourceSprite";

	[SerializeField]
	private string rayTargetSpriteName = "RayTargetSprite";

	[SerializeField]
	private string rayBeamPivotName = "RayBeamPivot";

	[SerializeField]
	private bool rotateBeamToTarget;


	// *** Non-Serialized fields //

	private GameObject rayTargetSprite;
	private GameObject rayBeamPivot;
	private GameObject raySourceSprite;
	private Transform cachedRayTarget;
	private PackedSprite beamSprite;
	private float spriteDistanceInWorldCoords;
	private bool effectEnabled;
	private bool initialized;
	private bool effectPending;
	private bool firstUpdate = true;


	// *** Methods *** //

	#region RayRenderer Interface Implementation

	/// <summary>
	/// Enables or disables the ray effect.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable the effect, otherwise disable the effect.</param>
	protected override void EnableEffect ( bool enable )
	{
		// Defer the request until the sprites have been located.
		if ( !this.initialized ) {
			// Calls made before Start only remember an enable request; a disable needs no record
			// because the sprites start hidden anyway.
			if ( enable ) {
				this.effectPending = true;
			}

			// Returning here keeps the null sprite fields untouched until Initialize has found
			// them.
			return;
		}

		// Check if the ray is to be drawn, and the target is valid (the target could die before the ray shooter finishes shooting).
		if ( enable && this.ActiveTarget ) {
			this.raySourceSprite.active = true;
			this.cachedRayTarget.position = this.ActiveTarget.transform.position;
			this.rayTargetSprite.active = true;
			this.effectEnabled = true;
		} else {
			this.raySourceSprite.active = false;
			this.rayTargetSprite.active = false;
			this.effectEnabled = false;
		}
	}

	#endregion RayRenderer Interface Implementation


	// *** Non-Interface Methods *** //

	/// <summary>
	/// Locates the sprites required
	/// </summary>
	private void Initialize ()
	{
		// Fetch all of the ray sprites now that they actually exist
		Transform[] sprites = this.raySpriteHost.GetComponentsInChildren<Transform>();
		// When several children share a name, the last one found wins.
		foreach ( Transform sprite in sprites ) {
			if ( sprite.gameObject.name.Equals( this.rayTargetSpriteName ) ) {
				this.rayTargetSprite = sprite.gameObject;
			}
			if ( sprite.gameObject.name.Equals( this.raySourceSpriteName ) ) {
				this.raySourceSprite = sprite.gameObject;
			}
			if ( sprite.gameObject.name.Equals( this.rayBeamPivotName ) ) {
				this.rayBeamPivot = sprite.gameObject;
			}
		}
		AssertUtility.IsValid(this.raySourceSprite, gameObject, "raySourceSprite");
		AssertUtility.IsValid(this.rayTargetSprite, gameObject, "rayTargetSprite");
		// All three named children must exist under raySpriteHost, or the beam lookup below fails.
		AssertUtility.IsValid(this.rayBeamPivot, gameObject, "rayBeamSprite");

		// Store main beam sprite
		this.beamSprite = this.rayBeamPivot.GetComponentInChildren<PackedSprite>();
		AssertUtility.IsValid(this.beamSprite, gameObject, "beamSprite");

		// Start off hidden; the renderer itself stays enabled so it can keep checking for a target
		this.raySourceSprite.active = false;
		this.rayTargetSprite.active = false;
		// The target sprite's own transform is moved to follow the target, so it must be cached
		// after the sprite is found.
		this.cachedRayTarget = this.rayTargetSprite.transform;

		// Store the beam base scale for distance calculations later.
		this.spriteDistanceInWorldCoords = this.beamSprite.height;

		this.initialized = true;

		// Replays any enable request that arrived before the sprites were located.
		this.EnableEffect( this.effectPending );
	}

	private void Start ()
	{
		this.Initialize();

		// Hide beams
		this.beamSprite.Hide( true );
		this.raySourceSprite.GetComponent<PackedSprite>().Hide( true );
		this.rayTargetSprite.GetComponent<PackedSprite>().Hide( true );
	}

	private void DrawGlows ()
	{
		// If there is a target, then we either draw the beam or keep on updating it, else disable the effect.
		if ( this.ActiveTarget ) {
			// Keep the beam end at the target
			this.cachedRayTarget.position = this.ActiveTarget.transform.position;

			// Resize beam
			float distanceInWorld = Vector3.Distance( this.ActiveTarget.transform.position, this.raySourceSprite.transform.position );
			// Dividing by the stored base height converts world distance into the fraction of the
			// beam to keep.
			this.beamSprite.TruncateTop( distanceInWorld / this.spriteDistanceInWorldCoords );

			// Rotate to face target, in world coordinates
			if ( this.rotateBeamToTarget ) {
				// Vector3.up keeps the pivot's roll fixed while it turns toward the target.
				this.rayBeamPivot.transform.LookAt( this.ActiveTarget.transform.position, Vector3.up );
			}

			if ( this.effectEnabled && this.beamSprite.IsHidden() ) {
			}
		} else if ( this.effectEnabled ) {
			// Losing the target turns the effect off once; the branch is skipped while it is
			// already off.
			this.EnableEffect( false );
		}
	}

	#region MonoBehaviour Overides

	private void Update ()
	{
		this.DrawGlows();

		// Showing and hiding wait for the second frame, so the beam never appears on the first
		// Update.
		if ( !this.firstUpdate ) {
			// Sprites are toggled only on a state change, with the beam's hidden flag standing for
			// all three.
			if ( this.effectEnabled && this.beamSprite.IsHidden() ) {
				this.beamSprite.Hide( false );
				this.raySourceSprite.GetComponent<PackedSprite>().Hide( false );
				this.rayTargetSprite.GetComponent<PackedSprite>().Hide( false );
			} else if ( !this.effectEnabled && !this.beamSprite.IsHidden() ) {
				this.beamSprite.Hide( true );
				this.raySourceSprite.GetComponent<PackedSprite>().Hide( true );
				this.rayTargetSprite.GetComponent<PackedSprite>().Hide( true );
			}
		} else {
			this.firstUpdate = false;
		}
	}

	#endregion MonoBehaviour Overides

}
