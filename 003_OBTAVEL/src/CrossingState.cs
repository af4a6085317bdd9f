using UnityEngine;
 
/// <summary>
/// Steps of a crossing sequence; the zero default is Empthy.
/// </summary>
public enum CrossingState
{
    Empthy,
    PreCrossing,
    OnTree,
    OnStone,
    FallDown,
    OnOtherSide,
}
