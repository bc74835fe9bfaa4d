using UnityEngine;

/// <summary>
/// Loads an image from the resources into the given texture and shows it on this object.
/// </summary>
public class TextureLoader : MonoBehaviour
{
	public void LoadFromResources(string path, ref Texture2D texture)
	{
		Texture2D loaded = (Texture2D)Resources.Load(path, typeof(Texture2D));
		if (!loaded)
		{
			Debug.LogWarning("TextureLoader: no image " + path);
			return;
		}
		texture = loaded;
		if (guiTexture)
			guiTexture.texture = texture;
	}
}
