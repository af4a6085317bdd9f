/*
 * Scrolls each child transform of this object sideways every frame at a set speed, and turns the
 * strip into an endless loop: once a cloud's sprite is fully past the screen edge it is moved one
 * sprite-width beyond the cloud furthest along the direction of travel. Awake fills the transform
 * and SpriteRenderer lists so that the same index refers to the same cloud. The screen edge is
 * OBTAVEL.GetScreen shifted by the main camera's x position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CloudsController : MonoBehaviour
{
    [SerializeField] private MoveDiraction _direction;
    [SerializeField] private float _speed;
    private List<Transform> _clouds;
    private List<SpriteRenderer> _cloudsRendrers;

    private void Awake()
    {
        _clouds = new List<Transform>();
        _clouds = transform.GetComponentsInChildren<Transform>()
            .Where(cloud => cloud.gameObject != gameObject).ToList();
        // Index i here matches index i in _clouds, and Update relies on that pairing.
        _cloudsRendrers = _clouds.Select(cloud => cloud.GetComponent<SpriteRenderer>()).ToList();
    }

    private void Update()
    {
        for (int i = 0; i < _clouds.Count; i++)
        {
            var cloud = _clouds.ElementAt(i);
            var renderer = _cloudsRendrers.ElementAt(i);
            // Direction comes from each cloud's own right axis, so a rotated cloud moves along its
            // rotation.
            var buffDirection = _direction == MoveDiraction.Left ? -cloud.transform.right : cloud.transform.right;
            cloud.transform.position += buffDirection * _speed * Time.deltaTime;
            BoundControll(renderer);
        }
    }

    private void BoundControll(SpriteRenderer renderer)
    {
        var objectWidth = renderer.bounds.size.x / 2;
        var buffPosition = renderer.transform.position;

        if (_direction == MoveDiraction.Left)
        {
            // The cloud's right edge is its centre plus half its width, so this is true only when
            // the whole sprite is left of the screen.
            if ((buffPosition + objectWidth * Vector3.right).x < OBTAVEL.GetScreen.left + Camera.main.transform.position.x)
            {
                var newLeftPosition = _cloudsRendrers.OrderBy(rend => rend.bounds.max.x).Last();
                // Example: if the rightmost cloud is at x=10 and this sprite is 4 wide, it moves
                // to x=14.
                renderer.transform.position = newLeftPosition.transform.position + renderer.bounds.size.x * Vector3.right;
            }
        }
        else
        {
            if ((buffPosition - objectWidth * Vector3.right).x > OBTAVEL.GetScreen.right + Camera.main.transform.position.x)
            {
                // This is the leftmost cloud, and the recycled cloud is placed one full width to
                // its left.
                var newRightPosition = _cloudsRendrers.OrderBy(rend => rend.bounds.min.x).First();
                renderer.transform.position = newRightPosition.transform.position - renderer.bounds.size.x * Vector3.right;
            }
        }
    }
}
