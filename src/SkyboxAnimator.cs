using UnityEngine;

/// <summary>
/// Turns the skybox camera slowly about the vertical axis, so the stars drift.
/// </summary>
public class SkyboxAnimator : MonoBehaviour
{
	[SerializeField]
	private float degreesPerSecond = 0.5f;

	private float angle = 0;

	/**
	 * The camera controller sets the skybox camera's rotation anew in each Update, so the drift so
	 * far is turned on top of it afterwards.
	 */
	private void LateUpdate()
	{
		angle += degreesPerSecond * Time.deltaTime;
		transform.Rotate(Vector3.up, angle);
	}
}
