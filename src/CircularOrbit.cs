/*
 * Draws an orbit ring by adding a LineCircle at start, then restyles that ring for highlighting.
 * The ring color is chosen once in Start from allowRotating: light gray when rotating is allowed,
 * dark gray otherwise, with the same blue highlight in both cases. Highlight and UnHighlight only
 * swap colors and line width, so they depend on Start having created the circle.
 */
using UnityEngine;


public class CircularOrbit : MonoBehaviour
{
    public enum OrbitDirection { clockwise, counterClockwise };

	public OrbitDirection orbitDirection;
	public GameObject centerToObject;
	public int satelliteCapacity = 1;

    private LineCircle lineCircle;
    
    public float radius = 1.0f;

    public bool allowRotating;

    public void Highlight()
    {
        // Both highlight states draw 0.01 beyond radius, while Start draws at radius itself, so
        // the ring grows slightly after the first highlight.
        lineCircle.radius = radius + 0.01f;
        lineCircle.c1 = highlightColor;
        lineCircle.c2 = highlightColor;
        lineCircle.width = 0.03f;
    }

    public void UnHighlight()
    {
        lineCircle.radius = radius + 0.01f;
        lineCircle.c1 = normalColor;
        lineCircle.c2 = normalColor;
        lineCircle.width = 0.01f;
    }

    private Color normalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private Color highlightColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    private void Start()
    {
        lineCircle = gameObject.AddComponent<LineCircle>();
        lineCircle.radius = radius;
        if (allowRotating)
        {
            normalColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);
            highlightColor = new Color(0.0f, 0.0f, 0.75f, 1.0f);
        }
        else
        {
            normalColor = new Color(0.35f, 0.35f, 0.35f, 1.0f);
            highlightColor = new Color(0.0f, 0.0f, 0.75f, 1.0f);
        }
        lineCircle.c1 = normalColor;
        lineCircle.c2 = normalColor;
        lineCircle.width = 0.01f;
          
    }

    private void Update()
    {
        
    } 
}
