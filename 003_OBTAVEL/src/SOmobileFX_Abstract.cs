/*
 * Base for small per-frame effect components: Awake caches the object's Transform and Renderer,
 * and subclasses read them through the properties. A subclass that overrides Awake must call
 * base.Awake, or singleTransform stays null.
 */
using UnityEngine;


public class SOmobileFX_Abstract : MonoBehaviour
{
    private Transform _singleTransform;
    private Renderer _singleRenderer;


    public Transform singleTransform
    {
        get { return _singleTransform; }
        protected set { _singleTransform = value; }
    }
    public Renderer singleRenderer
    {
        get { return _singleRenderer; }
        protected set { _singleRenderer = value; }
    }


    public virtual void Awake()
    {
        singleTransform = transform;
        singleRenderer = GetComponent < Renderer > ();
    }
}
