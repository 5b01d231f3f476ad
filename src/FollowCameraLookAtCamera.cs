using UnityEngine;

public class FollowCameraLookAtCamera : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Copies the camera's orientation, so the object stays parallel to the view instead of
        // pointing at it.
        transform.rotation = Camera.main.transform.rotation;
    }
}
