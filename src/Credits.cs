/*
 * Scrolls the credits vertically each frame, either at a steady automatic speed or by dragging
 * with the mouse. The position wraps between minY and maxY, and wrapping past the top sends an
 * achievement event. OnEnable resets the state, so every showing starts from the same place.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
    
#region Inspector Interface
    [SerializeField]
    public float AutoScrollSpeed = 0.2f;
    [SerializeField]
    public float MaxScrollSpeed = 8.0f;
#endregion

    private const float MoveScale = 50.0f;
    private Vector3 startingPosition = Vector3.zero;
    private bool scrollAutomatically = true;
    private bool manualScrollActive;
    private float scrollSpeed;
    private Vector3 position;

    private float maxY = 4000;

    private float minY = -1120;

    private void Awake() {
        startingPosition = gameObject.transform.localPosition;
        // The scroll begins 350 units above the saved local position.
        position = startingPosition + new Vector3(0, 350, 0);
    }

    private void Update() {
        if (gameObject.active) {
            float scrollValue = 0;
        
            if (Input.GetMouseButtonDown(0)) {
                scrollAutomatically = false;
                manualScrollActive = true;
                // The press frame only switches to manual mode, so the drag starts moving on the
                // next frame.
                return;
            } else if (Input.GetMouseButtonUp(0)) {
                manualScrollActive = false;
            }
        
            if (manualScrollActive) {
                scrollValue = Input.GetAxis("Mouse Y");
                // For example, a mouse delta of 0.3 gives 0.3 × 50 = 15, which is clamped to 8.
                scrollSpeed = Mathf.Clamp(scrollValue * MoveScale, -MaxScrollSpeed, MaxScrollSpeed);
            } else if (scrollAutomatically && scrollSpeed < AutoScrollSpeed) {
                // Starting from 0, one frame raises the speed to 10, and it then stays at 10
                // because 10 is not below 0.2.
                scrollSpeed += 10;
            }
     

            // Scrolling up past maxY wraps back to the start and grants the achievement, once on
            // each loop.
            if (position.y > maxY && scrollSpeed > 0) {
                position = startingPosition;
                EventManager.Send<AchievementEvent>(new AchievementEvent ("gorg_buff"));
            }
            
            if (position.y < minY && scrollSpeed < 0) {
                // Scrolling down past minY jumps to the top at maxY and keeps the current x and z.
                position = new Vector3(position.x, maxY, position.z);
            }
            
            position += new Vector3(0, Time.deltaTime * scrollSpeed, 0);
            
            gameObject.transform.localPosition = position;
        }
    }

    private void OnEnable() {
        // Scrolling restarts from 350 above the start, with the speed at zero and automatic mode
        // on.
        position = startingPosition + new Vector3(0, 350, 0);
        gameObject.transform.localPosition = startingPosition + new Vector3(0, 350, 0);
        manualScrollActive = false;
        scrollAutomatically = true;
        scrollSpeed = 0;
    }
}
