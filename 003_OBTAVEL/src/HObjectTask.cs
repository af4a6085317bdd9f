/*
 * Serializable pairing of a hidden-object type with a count.
 */
using UnityEngine;

[System.Serializable]
public class HObjectTask
{
    public HOType type;
    public int count;

    public HObjectTask(HOType type, int count)
    {
        this.type = type;
        this.count = count;
    }
}
