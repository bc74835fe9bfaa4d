/*
 * Draws a circle or arc of the given radius around the object's position in the horizontal XZ
 * plane, using a LineRenderer of 70 points that Start adds. Update places the points every frame.
 * It pushes colour and width to the renderer only when they differ from the last values applied.
 */
using UnityEngine;

public class LineCircle : MonoBehaviour
{
    private const int LengthOfLineRenderer = 70;
    public Color c1 = Color.white;
    public Color c2 = Color.white;
    public float width = 0.01f;
    public float radius = 1;
    public float rotationOffset = 0;

    [SerializeField]
    private float circleArcSize = 1;
    
	[SerializeField]
	private float angleOffset = 0;
    
	public Vector3 positionOffset;
    public Material material;
    LineRenderer lineRenderer;
    float step;

    // forces an update
    Color oldC1 = Color.white;
    Color oldC2 = Color.white;
    float oldWidth = 1;
    float oldCircleArcSize;
    Vector3 oldPosition = new Vector3(-100000, 0, 0);

    /// <summary>
    /// Setting the value clamps it to 0..1 and recomputes the angle between points; 1 draws a full
    /// circle and 0.5 a half.
    /// </summary>
    public float CircleArcSize 
    { 
        get
        {
            return circleArcSize;
        }
        set
        {
            circleArcSize = Mathf.Clamp(value, 0, 1);
            // 69 gaps span the arc, so with size 1 the step is 2π/69 and the 70th point lands back
            // on the first.
            step = Mathf.PI * (2.0f * circleArcSize) / (LengthOfLineRenderer - 1);
        }
    }

    void Start()
    {

        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.material = material;
        lineRenderer.SetColors(c1, c2);
        lineRenderer.SetWidth(width, width);
        lineRenderer.SetVertexCount(LengthOfLineRenderer);

        circleArcSize = Mathf.Clamp(circleArcSize, 0, 1);
        step = Mathf.PI * (2.0f * circleArcSize) / (LengthOfLineRenderer - 1);

        lineRenderer.SetColors(c1, c2);
        lineRenderer.SetWidth(width, width);
    }

    private void SetPoints(Vector3 position)
    {
        // Angles are in radians and start at angleOffset. Points are offset by the given position
        // only, so the object's rotation and scale do not affect them.
        float angle = angleOffset;
        for (int i = 0; i < LengthOfLineRenderer; i++)
        {
            Vector3 pos = new Vector3(Mathf.Cos(angle) * radius, 0, Mathf.Sin(angle) * radius);
            lineRenderer.SetPosition(i, pos + position);
            angle += step;
        }
    }
    void Update()
    {
        SetPoints(transform.position);

        if (transform.position != oldPosition || circleArcSize != oldCircleArcSize)
        {
            SetPoints(transform.position);
            oldPosition = transform.position;
            oldCircleArcSize = circleArcSize;
        }

        if (c1 != oldC1 || c2 != oldC2)
        {
            lineRenderer.SetColors(c1, c2);
            oldC1 = c1;
            oldC2 = c2;
        }

        if (width != oldWidth)
        {
            lineRenderer.SetWidth(width, width);
            oldWidth = width;
        }

    }
}
