/*
 * Gives each listed Spine object a block of sorting orders based on its height on screen. It works
 * the same way as the sprite sorter, but it collects MeshRenderers into SpineSortingSave entries
 * and builds SpineObjectContainers with _sortStep. AddObject and RemoveObject change the list and
 * rebuild every container. SortingObjects ranks the containers from highest y to lowest and starts
 * each one at the value the previous container returned.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyLibrary;
using UnityEngine;

public class SpineSorter : MonoBehaviour
{
    [SerializeField]
    private int _startOrder;
    [SerializeField]
    private int _sortStep;
    [SerializeField]
    private List<Transform> _sortingObjects;

    private List<SpineObjectContainer> _objectsContainer = new List<SpineObjectContainer>();
    
    void Start()
    {
        FillObjectContainer();
    }

    /// <summary>
    /// This does not clear the container list. Start runs it on an empty list, and the other
    /// callers clear first so objects aren't doubled.
    /// </summary>
    void FillObjectContainer()
    {
        _sortingObjects.ForEach(sortingObject => 
        {
            List<SpineSortingSave> sortingSaves = new List<SpineSortingSave>();
            // The coroutine completes before StartCoroutine returns, so the list is filled before
            // the container is built.
            StartCoroutine(OverrideAllChildren(sortingObject, sortingSaves));
            _objectsContainer.Add(new SpineObjectContainer(sortingObject, sortingSaves, _sortStep));
        });
    }

    public void AddObject(Transform obj)
    {
        _sortingObjects.Add(obj);
        _objectsContainer.Clear();
        FillObjectContainer();
    }

    public void RemoveObject(Transform obj)
    {
        _sortingObjects.Remove(obj);
        _objectsContainer.Clear();
        FillObjectContainer();
    }
    
    public void SortingObjects()
    {
        SortingByY();

        int start_order = _startOrder;
        // Each container's returned value becomes the next container's starting order.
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
        
        // Reversing the ascending y-sort puts the highest object first, so it gets the lowest
        // orders.
        _objectsContainer.Reverse();
    }

    

    /// <summary>
    /// Collects MeshRenderers from the root and its descendants into the caller's list.
    /// </summary>
    IEnumerator OverrideAllChildren(Transform parent, List<SpineSortingSave> sortingSaves)
    {
        if (parent.GetComponent<MeshRenderer>())
        {
            SpineSortingSave sorting = new SpineSortingSave(parent.GetComponent<MeshRenderer>());
            sortingSaves.Add(sorting);
        }

        foreach (Transform child in parent)
        {
            if (child.GetComponent<MeshRenderer>())
            {
                SpineSortingSave sorting = new SpineSortingSave(child.GetComponent<MeshRenderer>());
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
}
