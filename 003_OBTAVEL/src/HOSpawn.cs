/*
 * Marks a point where a hidden object may be placed, and applies that point's sorting layer and
 * order to the object and its shadow.
 */
using UnityEngine;

public class HOSpawn : MonoBehaviour
{
    public HOLayer layerName;
    public int sortingOrder;
    public bool isBusy = false;

    public void SetLayer(SpriteRenderer spriteRenderer)
    {
        spriteRenderer.sortingLayerName = layerName.ToString();
        spriteRenderer.sortingOrder = sortingOrder;

        // Child 0 of the object is taken to be its shadow. It is put one order below so it draws
        // behind the object.
        SpriteRenderer shadow_sr = spriteRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>();
        shadow_sr.sortingLayerName = layerName.ToString();
        shadow_sr.sortingOrder = sortingOrder - 1;
    }
}
