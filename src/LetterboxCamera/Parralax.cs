using UnityEngine;

namespace LetterboxCamera {
    /// <summary>
    /// A background layer that follows the camera's horizontal movement by parallaxFactor. After
    /// IgnoreNextFrame the next frame's camera movement is skipped, so a teleport that moves the
    /// camera and this layer together keeps their spacing.
    /// </summary>
    public class Parralax : MonoBehaviour
    {
        public Transform cameraTransform;
        public float parallaxFactor = 0.5f;

        private Vector3 lastCameraPosition;
        private bool ignoreNextFrame;

        void Start()
        {
            lastCameraPosition = cameraTransform.position;
        }

        void LateUpdate()
        {
            float moved = cameraTransform.position.x - lastCameraPosition.x;
            lastCameraPosition = cameraTransform.position;
            if (ignoreNextFrame)
            {
                ignoreNextFrame = false;
                return;
            }
            transform.position += new Vector3(moved * parallaxFactor, 0f, 0f);
        }

        public void IgnoreNextFrame()
        {
            ignoreNextFrame = true;
        }
    }
}
