/*
 * Pairs a slot transform with a flag marking whether it is occupied.
 */
using System;
using UnityEngine;

[Serializable]
public class DressCupboardCell
{
    public bool isBusy;
    public Transform cell;
}
