/*
 * Player gender choice for the game; Boy is the zero default.
 */
using UnityEngine;

public enum GameGender
{
    Boy,
    Girl
}
