/*
 * Pairs a sorting-part category with its Transform; Serializable lets Unity save it inline.
 */
using UnityEngine;

[System.Serializable]
public struct BodyPart
{
    public PersonSortingPart bodyPart;
    public Transform transform;
}
