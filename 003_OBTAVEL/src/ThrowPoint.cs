/*
 * Holds sorting layer and order for each body part at one spawn spot; First throws
 * InvalidOperationException when a requested part has no entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ThrowPoint : MonoBehaviour
{
    [SerializeField] private List<PersonPartProp> _personPartsProperty;

    public string GetSortingLayer(PersonSortingPart part)
    {
        var partProp = _personPartsProperty.First(p => p.part == part);

        return partProp.sortingLayer.ToString();
    }

    public int GetSortingOrder(PersonSortingPart part)
    {
        return _personPartsProperty.First(p => p.part == part).sortingOrder;
    }
}
