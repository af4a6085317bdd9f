/*
 * Links a DressItemType to the matching character-specific GameObject.
 */
using UnityEngine;

[System.Serializable]
public struct CostumeElement
{
    public DressItemType type;
    public GameObject personСonformity;
}
