/*
 * Adds a serialized target point and an inPosition flag to PersonBase.
 */
using UnityEngine;

public class PersonPairing : PersonBase
{
    [SerializeField] Transform _targetPoint;
    public bool inPosition;

    public Transform GetTargetPoint()
    {
        return _targetPoint;
    }
}
