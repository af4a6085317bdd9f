/*
 * Gives each listed object a block of sprite sorting orders based on its height on screen. At
 * Start, each root's SpriteRenderers are gathered into an ObjectContainer. SortingObjects ranks
 * the containers from highest y to lowest and hands each one the value the previous container
 * returned as its starting order. A context-menu entry rebuilds the containers and logs the span
 * of orders that would be used.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyLibrary;
using UnityEngine;

public class ObjectsSorter : MonoBehaviour
{
    [SerializeField]
    private int startOrder;
    [SerializeField]
    private List<Transform> _sortingObjects;

    private List<ObjectContainer> _objectsContainer = new List<ObjectContainer>();
    
    void Start()
    {
        FillObjectContainer();
    }
    
    void FillObjectContainer()
    {
        _objectsContainer.Clear();
        _sortingObjects.ForEach(sortingObject => 
        {
            List<SortingSave> sortingSaves = new List<SortingSave>();
            // The coroutine runs up to its yield before StartCoroutine returns, so sortingSaves is
            // filled before the container reads it. A root with no SpriteRenderer anywhere makes
            // the constructor throw.
            StartCoroutine(OverrideAllChildren(sortingObject, sortingSaves));
            _objectsContainer.Add(new ObjectContainer(sortingObject, sortingSaves));
        });
    }
    
    public void SortingObjects()
    {
        SortingByY();

        // Chaining example: startOrder 0, then containers with 3 and 2 order groups. The first
        // uses 0–2 and returns 6, and the second uses 6–7 and returns 10.
        int start_order = startOrder;
        _objectsContainer.ForEach(container =>
        {
            start_order = container.SetOrders(start_order);
        });
    }

    private void SortingByY()
    {
        for (int i = 0; i < _objectsContainer.Count - 1; i++)
        {
            bool swapped = false;
            for (int j = 0; j < _objectsContainer.Count - i - 1; j++)
            {
                if (_objectsContainer[j].GetObject().position.y > _objectsContainer[j + 1].GetObject().position.y)
                {
                    var swap = _objectsContainer[j];
                    _objectsContainer[j] = _objectsContainer[j + 1];
                    _objectsContainer[j + 1] = swap;
                    swapped = true;
                }
            }
            if (!swapped)
            {
                break;
            }
        }
        
        // Reversing the ascending sort puts the highest object first, so higher objects get lower
        // orders and are drawn behind lower ones. Ties come out in reverse order.
        _objectsContainer.Reverse();
    }
    
    IEnumerator OverrideAllChildren(Transform parent, List<SortingSave> sortingSaves)
    {
        if (parent.GetComponent<SpriteRenderer>())
        {
            SortingSave sorting = new SortingSave(parent.GetComponent<SpriteRenderer>());
            sortingSaves.Add(sorting);
        }

        foreach (Transform child in parent)
        {
            if (child.GetComponent<SpriteRenderer>())
            {
                SortingSave sorting = new SortingSave(child.GetComponent<SpriteRenderer>());
                sortingSaves.Add(sorting);
            }
            if (IsHasChildren(child))
            {
                StartCoroutine(OverrideAllChildren(child, sortingSaves));
            }
        }

        yield return true;
    }

    private bool IsHasChildren(Transform parent)
    {
        return parent.childCount > 0;
    }

    private int GetOrderRange()
    {
        int start_order = startOrder;
        _objectsContainer.ForEach(container =>
        {
            start_order = container.GetObjectRange(start_order);
        });

        return start_order;
    }

    [ContextMenu("Show order range")]
    private void ShowOrderRange()
    {
        // Rebuilds the containers first, so the log reflects the current hierarchy and the list
        // order, not the last y-sort.
        FillObjectContainer();
        int end_order = GetOrderRange();
        // The logged range is |startOrder| + |end|; e.g. start 0 and end 10 gives 10.
        Debug.Log("Start order => "+ startOrder+ "-- End order => "+ end_order+" -- Range => "+(Mathf.Abs(startOrder)+ Mathf.Abs(end_order)));
    }
}
