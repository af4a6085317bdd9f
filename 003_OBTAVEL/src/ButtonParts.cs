/*
 * Holds a button's enabled and disabled icon Images for Inspector wiring.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct ButtonParts
{
    public Image enableIcon;
    public Image disableIcon;
}
