using UnityEngine;
 
/// <summary>
/// Character action states for jumps and saltos; Empthy is the zero default.
/// </summary>
public enum PersonState
{
    Empthy,
    Idle,
    Jump,
    Salto,
    FinalSalto
}
