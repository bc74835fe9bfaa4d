using UnityEngine;

/// <summary>
/// How a path is drawn: its colour and line width.
/// </summary>
[System.Serializable]
public class PathVisualizationParameters
{
	public Color color = Color.white;
	public float width = 0.2f;
}

/// <summary>
/// Draws the navigation path of its object as a line, in the colours of its parameters.
/// </summary>
[RequireComponent(typeof(NavigationPath))]
public class PathVisualizer : MonoBehaviour
{
	private const int PointsPerSegment = 8;

	[SerializeField]
	private PathVisualizationParameters parameters = new PathVisualizationParameters();

	public void SetVisualizationParameters(PathVisualizationParameters parameters)
	{
		this.parameters = parameters;
		ShowPath();
	}

	public void ShowPath()
	{
		NavigationPath path = GetComponent<NavigationPath>();
		LineRenderer line = GetComponent<LineRenderer>();
		if (!line)
			line = gameObject.AddComponent<LineRenderer>();

		int points = System.Math.Max(transform.childCount - 1, 0) * PointsPerSegment + 1;
		line.SetVertexCount(points);
		for (int i = 0; i < points; i++)
			line.SetPosition(i, path.NavigationPointAt((float)i / PointsPerSegment));
		line.SetColors(parameters.color, parameters.color);
		line.SetWidth(parameters.width, parameters.width);
	}
}
