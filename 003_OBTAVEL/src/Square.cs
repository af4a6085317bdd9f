/*
 * Picks random points inside the axis-aligned bounds of its child transforms and marks the latest
 * in the Scene view. Awake reads the children's world positions once, and each left mouse press
 * picks and logs a new point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Square : MonoBehaviour
{
    private List<Vector3> _corners = new List<Vector3>();

    private float maxX, maxY, minX, minY;
    
    private Vector2 _currentPoint = new Vector2();
    
    private void Awake()
    {
        foreach (Transform corner in transform)
        {
            _corners.Add(corner.position);
        }

        // With no children Max and Min throw, as they need one element.
        maxX = _corners.Max( vector => vector.x );
        maxY = _corners.Max( vector => vector.y );
        minX = _corners.Min( vector => vector.x );
        minY = _corners.Min( vector => vector.y );
    }

    /// <summary>
    /// Samples the bounding box, so rotated corners can yield points outside their outline.
    /// </summary>
    Vector2 MakeRandomPoint()
    {
        
        float randX = Random.Range(minX, maxX);
        float randY = Random.Range(minY, maxY);
        return new Vector2(randX, randY);
    }
    
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _currentPoint = MakeRandomPoint();
            Debug.Log("_currentPoint => " + _currentPoint);
        }
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Drawn at the origin until the first click, with z 0.
        Gizmos.DrawSphere(_currentPoint, 0.1f);
    }
}
