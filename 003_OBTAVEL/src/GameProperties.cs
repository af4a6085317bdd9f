/*
 * Holds the interaction mode as a static value shared across scenes.
 */
using UnityEngine;

public class GameProperties : MonoBehaviour
{
    public static InteractibleMode interactibleMode;
}
