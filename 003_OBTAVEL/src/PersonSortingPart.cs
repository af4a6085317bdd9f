using UnityEngine;

/// <summary>
/// Body-part groups that get their own sorting settings through PersonPartProp.
/// </summary>
public enum PersonSortingPart
{
    RightHand,
    OtherBody,
    ThrowingObject,
}
