/*
 * Records one costume item type and whether that item is currently worn on the person.
 */
using UnityEngine;

public class CostumePerson
{
    public DressItemType type;
    public bool enabled;

    public CostumePerson(DressItemType type, bool enabled)
    {
        this.type = type;
        this.enabled = enabled;
    }

    public void SetEnabled(bool enabled)
    {
        this.enabled = enabled;
    }
}
