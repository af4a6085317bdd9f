/*
 * A draggable clothing piece with its type and which person it fits.
 */
using System;
using UnityEngine;

public class DressItem : MonoBehaviour
{
    public DressItemType type;
    public DressItemAppointment appointment;

    private BoxCollider2D _boxCollider;
    private DraggableObject _dragController;

    private void Awake()
    {
        _boxCollider = GetComponent<BoxCollider2D>();
        _dragController = GetComponent<DraggableObject>();
    }

    public DraggableObject GetDragController()
    {
        return _dragController;
    }

    /// <summary>
    /// Only the box collider is switched, so the item stays visible while it cannot be reached.
    /// </summary>
    public void SetActive(Boolean enabled)
    {
        _boxCollider.enabled = enabled;
    }
}
