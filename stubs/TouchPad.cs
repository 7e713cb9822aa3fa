// Stand-in for Standard Assets' cross-platform TouchPad (UnityStandardAssets.CrossPlatformInput)
// and the first-person look that reads it: while a finger drags on the pad, the view turns by the
// drag (yaw on the player, pitch on the camera), more per pixel at a higher sensitivity setting.
// A drag that turns the view passes the tutorial's "Drag to aim" prompt.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class TouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public static TouchPad instance;
        public float sensitivity;

        bool dragging;
        Vector3 previous;

        void OnEnable() { instance = this; }

        void Start() { ResetSensitivity(); }

        public void ResetSensitivity() { sensitivity = DataManager.instance.SensitivityState; }

        public void OnPointerDown(PointerEventData eventData)
        {
            dragging = true;
            previous = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData) { dragging = false; }

        void Update()
        {
            Camera camera = Camera.main;
            if (!dragging || camera == null) return;
            Vector3 drag = Input.mousePosition - previous;
            previous = Input.mousePosition;
            // Degrees per pixel: 0.02 at the Low setting (0), 0.04 at Medium, 0.06 at High.
            float degrees = 0.02f * (sensitivity + 1);
            camera.transform.parent.Rotate(Vector3.up, drag.x * degrees);
            camera.transform.Rotate(Vector3.right, -drag.y * degrees);
            if (drag != Vector3.zero && GameUIManager.instance != null && GameUIManager.instance.aimImageActive)
                GameUIManager.instance.DisableAimAnimation();
        }
    }
}
