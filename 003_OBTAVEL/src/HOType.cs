using UnityEngine;

/// <summary>
/// HO object kinds; Empty is the default and Brushwood the only other.
/// </summary>
public enum HOType
{
    Empty,
    Brushwood
}
