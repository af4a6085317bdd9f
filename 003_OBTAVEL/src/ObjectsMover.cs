using UnityEngine;

public class ObjectsMover : MonoBehaviour {

	public static ObjectsMover instance;
	public static	float movingSpeed;

	void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	void Start ()
	{
		movingSpeed = -1.15f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.position = Vector3.MoveTowards(transform.position, 
			transform.position + Vector3.left, Time.deltaTime * -movingSpeed);
	}
}
