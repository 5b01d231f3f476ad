/*
 * Moves the object up its local Y at speed units per second, so at the default 20, half a second
 * adds 10.
 */
using UnityEngine;

public class Scroller : MonoBehaviour
{
    public float speed = 20;

    private void Update()
    {
        float newY = transform.localPosition.y + Time.deltaTime * speed;
        transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
    }
}
