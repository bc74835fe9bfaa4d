using UnityEngine;

/// <summary>
/// Colours a menu button's text while the pointer is over the button, and in its default colour
/// otherwise. A button whose collider is off does not react.
/// </summary>
public class ButtonMouseover : MonoBehaviour
{
	[SerializeField]
	private Color mouseoverColor = Color.yellow;

	private Color defaultColor = Color.white;
	private bool mouseOver = false;

	public void SetDefaultColor(Color color)
	{
		defaultColor = color;
		if (!mouseOver)
			SetTextColor(defaultColor);
	}

	private void SetTextColor(Color color)
	{
		SpriteText text = GetComponentInChildren<SpriteText>();
		if (text)
			text.SetColor(color);
	}

	private void Update()
	{
		Camera guiCamera = MainGameLogic.FindGuiCamera();
		if (!guiCamera || !collider || !collider.enabled)
			return;

		RaycastHit hit;
		bool over = Physics.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << gameObject.layer) && hit.collider == collider;
		if (over != mouseOver)
		{
			mouseOver = over;
			SetTextColor(over ? mouseoverColor : defaultColor);
		}
	}
}
