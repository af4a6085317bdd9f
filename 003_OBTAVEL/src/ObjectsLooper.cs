/*
 * A trigger that recycles scenery: buildings touching it jump ahead of the last placed piece,
 * characters and cakes are disabled, and anything else is destroyed.
 */
using UnityEngine;

public class ObjectsLooper : MonoBehaviour 
{
	public static ObjectsLooper instance;

	GameObject lastGround;
	float objectWidth;

	public static float ObjectWidth
	{
		get{return instance.objectWidth;}
	}

	// Use this for initialization
	void Awake () 
	{
		instance = this;	
	}

	void Start()
	{
		lastGround = GameObject.Find("Mountines");	
		objectWidth = lastGround.GetComponent<Renderer>().bounds.size.x;
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.tag == "Building")
		{
			// Places the building objectWidth to the right of the last one, e.g. last at x = 10
			// with width 20 gives x = 30; this building then becomes the last.
			coll.transform.position = new Vector3(lastGround.transform.position.x + objectWidth, coll.transform.position.y, coll.transform.position.z);
			lastGround = coll.gameObject;				
		}
        else if (coll.name.Contains("Character") || coll.name == "Cake")
        {
            coll.gameObject.SetActive(false);
            GameManager.gm.currentCharactersNumbers--;
        }
		else
		{
			Debug.Log(this.name + " is destroying " + coll.name);
			Destroy(coll.gameObject);
		}

	}	
}
