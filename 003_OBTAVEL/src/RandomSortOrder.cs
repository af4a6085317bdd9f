using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RandomSortOrder : MonoBehaviour
{
    public int min;
    public int max;

    void OnEnable()
    {
        // Random.Range with ints excludes max.
        GetComponent<Renderer>().sortingOrder = Random.Range(min, max);
    }
}
