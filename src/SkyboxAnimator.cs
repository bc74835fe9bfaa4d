using UnityEngine;

/// <summary>
/// Turns the skybox camera slowly about the vertical axis, so the stars drift.
/// </summary>
public class SkyboxAnimator : MonoBehaviour
{
	[SerializeField]
	private float degreesPerSecond = 0.5f;

	private void Update()
	{
		transform.Rotate(Vector3.up, degreesPerSecond * Time.deltaTime);
	}
}
