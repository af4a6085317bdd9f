/*
 * Rotates its object by rotation degrees per second about its local axes.
 */
using UnityEngine;


public class SOmobileFX_Rotate : SOmobileFX_Abstract
{
    public Vector3 rotation;


    private void Update()
    {
        singleTransform.Rotate(rotation * Time.deltaTime);
    }
}
