/*
 * Moves the object along its local x axis each frame and wraps its world x between aPoint.x and
 * bPoint.x; only the x values of the two points are used.
 */
using UnityEngine;

public class SimpleCloud : MonoBehaviour
{
    public Vector3 aPoint;
    public Vector3 bPoint;
    public float speed = 1f;

    void Update()
    {
        transform.Translate(new Vector3(speed * Time.deltaTime, 0, 0));

        // With a positive speed, passing bPoint jumps back to aPoint.
        if (transform.position.x > bPoint.x)
        {
            Vector3 newPosition = transform.position;
            newPosition.x = aPoint.x;
            transform.position = newPosition;
        }
        // This covers a negative speed.
        if (transform.position.x < aPoint.x)
        {
            Vector3 newPosition = transform.position;
            newPosition.x = bPoint.x;
            transform.position = newPosition;
        }
    }
}
