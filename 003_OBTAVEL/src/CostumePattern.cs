/*
 * Groups costume elements; default(CostumePattern) holds a null list until one is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct CostumePattern
{
    public List<CostumeElement> costumeElements;
}
