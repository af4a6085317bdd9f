using UnityEngine;

/// <summary>
/// Two-way drag flag: Other by default, or Drag.
/// </summary>
public enum State
{
    Other,
    Drag,
}
