/*
 * Holds one sortable object with the saved sorting data of its renderers, kept in ascending
 * original order, and renumbers those renderers into a run of consecutive sorting orders.
 */
using System.Collections.Generic;
using System.Linq;
using MyLibrary;
using UnityEngine;

public class ObjectContainer
{
    private Transform _object;
    private List<SortingSave> _sortingObjects;
    private int _minOrder;
    private int _maxOrder;

    /// <summary>
    /// The list must not be empty, since SetMinMaxOrders calls First and Last. It is sorted in
    /// place, so the caller's list is reordered too.
    /// </summary>
    public ObjectContainer(Transform _object, List<SortingSave> _sortingObjects)
    {
        this._object = _object;
        this._sortingObjects = _sortingObjects;
        SortSortingSavesByOrder();
        SetMinMaxOrders();
    }

    public int SetOrders(int value)
    {
        // Trace: saved orders 3, 3, 7 with value 10 form groups {3,3} and {7}. The two renderers
        // get 10 and the third gets 11. Value ends at 12, so 12 + 2 = 14 is returned.
        var orderGroups = _sortingObjects.GroupBy(obj => obj.sortingOrder).ToList();
        orderGroups.ForEach(group =>
        {
            @group.ToList().ForEach(renderer => renderer.spriteRendrer.sortingOrder = value);
            value++;
        });
        return value + orderGroups.Count();
    }

    private void SortSortingSavesByOrder()
    {
        // This is a bubble sort by saved order that stops after a pass with no swaps; equal orders
        // keep their relative position.
        for (int i = 0; i < _sortingObjects.Count - 1; i++)
        {
            bool swapped = false;
            for (int j = 0; j < _sortingObjects.Count - i - 1; j++)
            {
                if (_sortingObjects[j].sortingOrder > _sortingObjects[j + 1].sortingOrder)
                {
                    var swap = _sortingObjects[j];
                    _sortingObjects[j] = _sortingObjects[j + 1];
                    _sortingObjects[j + 1] = swap;
                    swapped = true;
                }
            }
            if (!swapped)
            {
                break;
            }
        }
    }

    private void SetMinMaxOrders()
    {
        _minOrder = _sortingObjects.First().sortingOrder;
        _maxOrder = _sortingObjects.Last().sortingOrder;
    }

    public Transform GetObject()
    {
        return _object;
    }

    public int GetMinOrder()
    {
        return _minOrder;
    }

    public int GetMaxOrder()
    {
        return _maxOrder;
    }

    /// <summary>
    /// Repeats SetOrders' arithmetic without touching renderers, returning value plus twice the
    /// group count.
    /// </summary>
    public int GetObjectRange(int value)
    {
        var orderGroups = _sortingObjects.GroupBy(obj => obj.sortingOrder).ToList();
        orderGroups.ForEach(group =>
        {
            value++;
        });
        return value + orderGroups.Count();
    }
}
