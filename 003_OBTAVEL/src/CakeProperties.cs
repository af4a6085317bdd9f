/*
 * Holds per-cake tuning built from type and level: speed, lives, skin and starting scale. It also
 * holds shared static scales for the back, middle, front and final depths. PlayerCake reads
 * backStartScale, finalScale and a cake's speed to predict where a growing cake will be hit.
 */
using UnityEngine;

[System.Serializable]
public class CakeProperties
{
    public enum CakeType
    {
        Normal,
        Big
    }

    /// <summary>
    /// These statics are mutable and shared by every caller. PlayerCake treats back-to-final as the
    /// range a cake grows through and speed as the seconds it takes. For example, 4.8 / 2 gives a
    /// growth of 2.4 per second.
    /// </summary>
    public static float backStartScale = 0.2f;
    public static float midStartScale = 0.625f;
    public static float frontStartScale = 2.80f;
    public static float finalScale = 5f;


    public Vector3 localScale;
    public float speed;
    public int lifes;
    public string skin;

    /// <summary>
    /// GetSkin never returns index 0 or index 6.
    /// </summary>
    private static string[] cakeSkins = new string[] { string.Empty, "Cake1", "Cake2", "Cake3", "Cake4", "Cake5", "Cream" };

    /// <summary>
    /// Levels 1–4 have fixed values. Any other level gets speed 2.3 and lives equal to the level,
    /// so level 0 or below gives no lives. Big cakes are slow, start at front scale and also take
    /// the level as their lives.
    /// </summary>
    public CakeProperties(CakeType cakeType, int cakeLevel = 1)
    {
        switch (cakeType)
        {
            case CakeType.Normal:
                if (cakeLevel == 1)
                {
                    speed = 2f;
                    lifes = 1;
                } else if(cakeLevel == 2)
                {
                    speed = 2f;
                    lifes = 2;
                } else if(cakeLevel == 3)
                {
                    speed = 2.4f;
                    lifes = 3;
                } else if(cakeLevel == 4)
                {
                    speed = 2.3f;
                    lifes = 4;
                }
                else
                {
                    speed = 2.3f;
                    lifes = cakeLevel;
                }

                skin = GetSkin(cakeLevel);
                localScale = GetBackScale();
                break;
            case CakeType.Big:
                speed = 0.2f;
                lifes = cakeLevel;
                localScale = GetFrontScale();
                skin = GetSkin(cakeLevel);
                break;
            default:
                break;
        }
    }

    public static Vector3 GetFinalScale()
    {
        return new Vector3(finalScale, finalScale, finalScale);
    }

    public static Vector3 GetBackScale()
    {
        return new Vector3(backStartScale, backStartScale, backStartScale);
    }

    public static Vector3 GetMiddleScale()
    {
        return new Vector3(midStartScale, midStartScale, midStartScale);
    }

    public static Vector3 GetFrontScale()
    {
        return new Vector3(frontStartScale, frontStartScale, frontStartScale);
    }

    public static string GetSkin(int cakeLevel)
    {
        // Levels 1–5 map directly to their skins; any other level falls back to index 5. For
        // example, level 7 gives "Cake5".
        return cakeLevel > 0 && cakeLevel < 6 ? cakeSkins[cakeLevel] : cakeSkins[5];
    }
}
