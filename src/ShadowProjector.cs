/*
 * Moves the shadow object each frame to the camera's x and z while keeping its own height.
 */
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Keeps the shadow under the camera that it follows.
    /// </summary>
    public class ShadowProjector : MonoBehaviour
    {
        public GameObject cameraObject;

        public void setCamera(GameObject camera)
        {
            cameraObject = camera;
        }

        public void setCamera2()
        {
            // This finds the object tagged MainCamera; if there is none, the field is null and the
            // shadow stays put.
            setCamera(GameObject.FindWithTag("MainCamera"));
        }

        /// <summary>
        /// LateUpdate runs after Update moves the camera, so the shadow follows where the camera
        /// ended up this frame.
        /// </summary>
        private void LateUpdate()
        {
            if (cameraObject != null)
            {
                Vector3 p = cameraObject.transform.position;
                transform.position = new Vector3(p.x, transform.position.y, p.z);
            }
        }
    }
}
