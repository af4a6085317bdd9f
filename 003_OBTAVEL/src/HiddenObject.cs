/*
 * A clickable hidden item. OnMouseDown on its 2D box collider reports the item through
 * OnMouseBDown, disables the collider so the item can be picked only once, and plays a pick sound.
 * Hint punches the scale, and GetOffset returns a downward shift of a quarter of the sprite's
 * height.
 */
using System;
using UnityEngine;
using DG.Tweening;
using OBTAVEL;


public class HiddenObject : MonoBehaviour
{
    #region Variables
    public HOType type;
    public float rotate;

    private BoxCollider2D _bxCollider;
    private SpriteRenderer _sprRenderer;

    #endregion

    #region Events

    public event Action<HiddenObject> OnMouseBDown;

    #endregion

    #region Methods

    #region UnityMethods
    private void Awake()
    {
        _bxCollider = GetComponent<BoxCollider2D>();
        _sprRenderer = GetComponent<SpriteRenderer>();
    }
    private void Start()
    {
        // rotate is a z angle in degrees, applied once in Start.
        transform.eulerAngles = new Vector3(0, 0, rotate);
    }
    private void OnMouseDown()
    {
        if (OnMouseBDown != null)
            OnMouseBDown(this);

        _bxCollider.enabled = false;
        AudioController.PlaySound("choose", StreamGroup.FX, 1f, false);
    }
    #endregion

    public void Hint()
    {
        // DOKill(true) completes any running punch first, so hints given in quick succession start
        // from the resting scale and do not compound.
        transform.DOKill(true);
        transform.DOPunchScale(-Vector3.one / 5, 0.5f, 10, 1);
    }

    #region Methods

    public Sprite GetSprite()
    {
        return GetComponent<SpriteRenderer>().sprite;
    }

    public SpriteRenderer GetSpriteRenderer()
    {
        return _sprRenderer;
    }
    /// <summary>
    /// Смещение при подсказке
    /// </summary>
    public Vector3 GetOffset()
    {
        // extents.y is half the sprite's height, so a sprite 2 units tall gives an offset of 0.5
        // down.
        float half_height = _sprRenderer.sprite.bounds.extents.y / 2;
        return Vector3.down * half_height;
    }

    public void DeactiveCollider()
    {
        _bxCollider.enabled = false;
    }
    #endregion
    #endregion
}
