/*
 * Holds a time value and an Action callback, both passed to the constructor and left publicly
 * writable.
 */
using System;

public class KeySimulator
{
    public float actionTime;
    public Action OnTime;

    public KeySimulator(float actionTime, Action OnTime)
    {
        this.actionTime = actionTime;
        this.OnTime = OnTime;
    }
}
