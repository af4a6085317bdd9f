/*
 * Regroups the sorting orders of the Spine mesh renderers of one object. SpineSortingSave
 * snapshots each renderer's layer and order. SpineObjectContainer sorts the snapshots ascending on
 * construction and records the lowest and highest. SetOrders then rewrites the renderers so each
 * distinct original order becomes one step up from a given base.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpineObjectContainer
{
    private Transform _object;
    private List<SpineSortingSave> _sortingObjects;
    private int _sortStep;
    private int _minOrder;
    private int _maxOrder;

    /// <summary>
    /// Sorts the caller's list in place; an empty list makes First() throw in SetMinMaxOrders.
    /// </summary>
    public SpineObjectContainer(Transform _object, List<SpineSortingSave> sortingObjects, int sortStep)
    {
        this._object = _object;
        _sortingObjects = sortingObjects;
        _sortStep = sortStep;
        SortSortingSavesByOrder();
        SetMinMaxOrders();
    }

    /// <summary>
    /// Groups keep first-appearance order, ascending after the sort. Example: orders 3,3,7 with
    /// value 10 and step 2 become 10,10,12, value ends at 14 and 16 is returned. Snapshots are not
    /// updated, so repeat calls still group by the original orders.
    /// </summary>
    public int SetOrders(int value)
    {
        List<IGrouping<int, SpineSortingSave>> groupingOrder = _sortingObjects
            .GroupBy(obj => obj.sortingOrder)
            .ToList();

        groupingOrder.ForEach(@group =>
        {
            @group.ToList().ForEach(renderer =>
            {
                renderer.meshRendrer.sortingOrder = value;
            });
            value += _sortStep;
        });
        return value + groupingOrder.Count();
    }

    private void SortSortingSavesByOrder()
    {
        // Bubble sort that stops once a pass makes no swap.
        for (var i = 0; i < _sortingObjects.Count - 1; i++)
        {
            var wasSwap = false;
            for (var j = 0; j < _sortingObjects.Count - i - 1; j++)
            {
                if (_sortingObjects[j].sortingOrder > _sortingObjects[j + 1].sortingOrder)
                {
                    SpineSortingSave tmp = _sortingObjects[j];
                    _sortingObjects[j] = _sortingObjects[j + 1];
                    _sortingObjects[j + 1] = tmp;
                    wasSwap = true;
                }
            }
            if (!wasSwap)
                break;
        }
    }
    
    private void SetMinMaxOrders() {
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
    /// Returns value plus twice the count of distinct orders: three groups from 5 gives 11.
    /// </summary>
    public int GetObjectRange(int value)
    {
        List<IGrouping<int, SpineSortingSave>> groupingOrder = _sortingObjects
            .GroupBy(obj => obj.sortingOrder)
            .ToList();

        groupingOrder.ForEach(@group =>
        {
            value++;
        });
        return value + groupingOrder.Count();
    }
}

public class SpineSortingSave
{
    public MeshRenderer meshRendrer;
    public string sortingLayer;
    public int sortingOrder;

    /// <summary>
    /// The order and layer are read here only; later renderer changes are not reflected.
    /// </summary>
    public SpineSortingSave(MeshRenderer meshRendrer)
    {
        sortingLayer = meshRendrer.sortingLayerName;
        sortingOrder = meshRendrer.sortingOrder;
        this.meshRendrer = meshRendrer;
    }
}
