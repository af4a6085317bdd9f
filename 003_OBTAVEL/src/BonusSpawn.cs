/*
 * Drops a pooled bonus box when a spawner touches the right border. All spawners share one delay,
 * so at most one box appears per 15 seconds. On the left border the spawner removes itself through
 * GameManager.
 */
using UnityEngine;
using NewPool;

public class BonusSpawn : MonoBehaviour
{
    public static float lastBonusSpawnTime;
    static ObjectsMover lastBonusSpawnLevel;
    Pool bonusBoxesPool;

    float bonusSpawnDelay = 15;

    void Start()
    {
        bonusBoxesPool = NewPool.PoolManager.GetPoolByName("bonusBoxes");

        // The shared delay starts anew once a level, not with every spawner.
        if (lastBonusSpawnLevel != ObjectsMover.instance)
        {
            lastBonusSpawnLevel = ObjectsMover.instance;
            // -50 lets the first border hit spawn at once. For example, at 2 seconds, 2 - (-50) =
            // 52, which is more than the 15-second delay.
            lastBonusSpawnTime = -50;
        }
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "RightBorder")
        {
            if (Time.timeSinceLevelLoad - lastBonusSpawnTime > bonusSpawnDelay)
            {
                lastBonusSpawnTime = Time.timeSinceLevelLoad;
                GameObject bonusBox = bonusBoxesPool.GetPooledObject(transform.position, true);
                // Parenting the box to ObjectsMover's transform makes it move with that transform.
                bonusBox.transform.parent = ObjectsMover.instance.transform;
            }
        }
        else if (coll.tag == "LeftBorder")
        {
            GameManager.gm.RemoveSpawn(gameObject);
        }
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
    }
}
