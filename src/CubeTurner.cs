/*
 * Rotates the object from the arrow keys at a fixed angular speed. Left and right turn it about
 * world Y, and up and down tilt it about world X. Each step is scaled by frame time, so the rate
 * holds at any frame rate.
 */
using UnityEngine;

public class CubeTurner : MonoBehaviour {
    // Speed is in degrees per second.
    private float horizontalSpeed;
    private float verticalSpeed;
    /// <summary>
    /// At 45 degrees per second and 60 frames per second, each frame turns about 0.75 degrees.
    /// </summary>
    private float speed = 45;

    // Update is called once per frame
    void Update () {
        if (Input.GetKey("left")) {
            horizontalSpeed = Time.deltaTime * -speed;
        }
        if (Input.GetKey("right")) {
            // If left and right are both held, this later check wins and the object turns right.
            horizontalSpeed = Time.deltaTime * speed;
        }
        if (!Input.GetKey("left") && !Input.GetKey("right")) {
            horizontalSpeed = 0;
        }
        transform.Rotate(new Vector3(0, horizontalSpeed, 0), Space.World);

        if (Input.GetKey("up")) {
            verticalSpeed = Time.deltaTime * -speed;
        }
        if (Input.GetKey("down")) {
            verticalSpeed = Time.deltaTime * speed;
        }
        if (!Input.GetKey("up") && !Input.GetKey("down")) {
            verticalSpeed = 0;
        }
        transform.Rotate(new Vector3(verticalSpeed, 0, 0), Space.World);

    }
}
