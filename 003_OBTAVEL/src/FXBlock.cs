/*
 * Holds an Inspector-assigned array of particle prefab GameObjects and has no behaviour of its
 * own.
 */
using UnityEngine;

public class FXBlock : MonoBehaviour
{
	public GameObject[] particlePrefabs;
}
