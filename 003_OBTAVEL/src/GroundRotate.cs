/*
 * Spins its object about the world up axis at five degrees per second, scaled by frame time.
 */
using UnityEngine;

public class GroundRotate : MonoBehaviour 
{
	private Transform localTransform;
	
	void Start () 
	{
		this.localTransform = transform;
	}
	
	void Update () 
	{
		this.localTransform.Rotate (5f*Vector3.up *Time.deltaTime, Space.World);
	}
}
