/*
 * Holds a character's tuning: movement speed, lives, shooting interval, score and skin, chosen by
 * depth row. The parameterless constructor gives fixed defaults with the "Hippo" skin. The typed
 * constructor draws a random skin from GameManager.gm, so GameManager must exist before it is
 * called. Only the front row moves and needs more than one hit.
 */
using UnityEngine;

[System.Serializable]
public class CharacterProperties
{
    public enum Animation
    {
        Idle,
        look_out,
        look_out_idel,
        look_out_shoot,
        jump_fall,
        shoot,
        make_face,
        walk,
        sit_idel,
        laugh,
        gets_hit,
        hide,
        shooter_fall,
        laugh_lying
    }

    public float shootingInterval;
    public float speed;
    public int lifes;
    public int scorePoints;
    public string skin;

    public enum CharacterType
    {
        Back,
        Mid,
        Front
    }

    public CharacterProperties()
    {
        speed = 0;
        lifes = 1;
        shootingInterval = 3.5f;
        scorePoints = 10;
        skin = "Hippo";
    }

    public CharacterProperties(CharacterType type)
    {
        // An undefined enum value leaves every field at its type default, including a null skin.
        switch (type)
        {
            case CharacterType.Back:
                speed = 0;
                lifes = 1;
                shootingInterval = 3.5f;
                scorePoints = 10;
                skin = GameManager.gm.GetRandomSkin();
                break;
            case CharacterType.Mid:
                speed = 0;
                lifes = 1;
                shootingInterval = 3.5f;
                scorePoints = 15;
                skin = GameManager.gm.GetRandomSkin();
                break;
            case CharacterType.Front:
                // The float overload of Random.Range includes both ends, so speeds run from 0.2 to
                // 0.8.
                speed = Random.Range(0.2f, 0.8f);
                lifes = 3;
                shootingInterval = 4.5f;
                scorePoints = 25;
                skin = GameManager.gm.GetRandomSkin();
                break;
            default:
                break;
        }
    }
}
