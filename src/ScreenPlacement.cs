/*
 * Pins this object to a fixed point of the GUI camera's viewport while keeping its own depth.
 * Refresh is public so the placement can be redone after the screen or camera changes.
 */
using UnityEngine;
using UnityExtension;

public class ScreenPlacement : MonoBehaviour {
        [SerializeField]
        Vector2 viewPortCoordinates = Vector2.zero;

        void Start() {
                Refresh();
        }

        public void Refresh() {
                GameObject guiCameraObject = 
                        AssertUtility.CheckedFind("GuiCamera", gameObject, 
                                                  "Required GameObject 'Gui Camera' was not found from hierarchy!");

                Camera guiCamera = guiCameraObject.camera;
                // Viewport (0,0) is the bottom-left corner and (1,1) the top-right, so (0.5, 0.5)
                // centres the object on screen.
                Vector3 worldPosition = guiCamera.ViewportToWorldPoint(viewPortCoordinates);
                transform.position = new Vector3(worldPosition.x, worldPosition.y, transform.position.z);
        }
}
