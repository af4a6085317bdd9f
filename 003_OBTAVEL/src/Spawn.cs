/*
 * Keeps GameManager's list of usable spawn points in step with the screen. A point already between
 * the left and right screen edges registers at Start. Later it registers on touching the
 * RightBorder trigger and unregisters on the LeftBorder trigger, which matches objects scrolling
 * right to left.
 */
using UnityEngine;
using OBTAVEL;

public class Spawn : MonoBehaviour
{
	void Start ()
    {
        if (transform.position.x > GetScreen.left)
        {
            if (transform.position.x < GetScreen.right)
            {
                GameManager.gm.AddSpawn(this.gameObject);
            }
        }
	}

    public void OnTriggerEnter2D (Collider2D coll)
    {
        if (coll.tag == "RightBorder")
        {
            GameManager.gm.AddSpawn(this.gameObject);
        }
        else if (coll.tag == "LeftBorder")
        {
            GameManager.gm.RemoveSpawn(this.gameObject);
        }
    }
}
