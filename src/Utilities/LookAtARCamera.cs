/*
 * Billboard helpers that turn their object each frame after Update runs. One faces the main camera
 * and the other faces the MergeMultiTarget instance.
 */
using UnityEngine;

namespace Utilities
{
    public class LookAtARCamera : MonoBehaviour
    {
        private Transform ARCamera;

        void Start()
        {
            ARCamera = Camera.main.transform;
        }

        private void LateUpdate()
        {
            // Passing the camera's up vector keeps the object's roll matched to the camera.
            transform.LookAt(ARCamera, ARCamera.transform.up);
        }
    }

    public class LookAtMultiTarget : MonoBehaviour
    {
        private Transform target;

        void Start()
        {
            target = MergeMultiTarget.instance.transform;
        }

        private void LateUpdate()
        {
            transform.LookAt(target, target.up);
        }
    }
}
