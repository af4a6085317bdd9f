/*
 * Holds the player's singleton state (lives, cake ammo and bonus flags) and fires pooled player
 * cakes. Each shot method takes an instance from the "PlayerCakes" pool, activates it and hands it
 * a target or a point. It then spends one cake unless infinitBonus is set, and refreshes the ammo
 * panel. With the double bonus, a second cake follows 0.2 s later at the same target.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerBehaviour : MonoBehaviour 
{
	public static PlayerBehaviour pb;

    public static Vector3 poolPosition = new Vector3(-999, -999, -999);

	public GameObject playerCake;

    public bool jollyRogerBonus;
	public bool doubleBonus;
	public bool infinitBonus;
    public bool helmetBonus;

	public int lifes;	
	public int cakesNumber;	
	public int maxCakesNumber;

	public List<PlayerCake> cakesPool;

	ObjectPooler playerCakesPool;

	int poolCapacity = 10;


	private void Awake() 
	{
		if (pb == null)
		{
			pb = this;
		}
	}

	// Use this for initialization
	void Start () 
	{
		playerCakesPool = PoolManager.instance.GetPoolByName("PlayerCakes");
		lifes = 3;
		// Starts with three lives and a full load of seven cakes; RefillCakes restores cakesNumber
		// to maxCakesNumber.
		maxCakesNumber = cakesNumber = 7;
		UIManager.uim.AltReloadButton();
	}
	
	
	public void ShootAtObject(GameObject target)
	{
		GameObject inst = playerCakesPool.GetPooledObject();
		inst.SetActive(true);
		inst.GetComponent<PlayerCake>().Initialize(target);
        if (!infinitBonus)
        {
            cakesNumber--;
            UIManager.uim.AltRefreshAmmoPanel();
        }
        // The second cake costs no ammo and is skipped if the target has been destroyed by then;
        // true makes the delay ignore Time.timeScale.
        if (doubleBonus)
        {
            DOVirtual.DelayedCall(0.2f, () =>
                {
                    if (target != null)
                    {
                        inst = playerCakesPool.GetPooledObject();
                        inst.SetActive(true);
                        inst.GetComponent<PlayerCake>().Initialize(target);
                    }
                }, true);
        }
    }

    public void ShootAtObject(GameObject target, Vector3 accuratePoint)
    {
        // A temporary object at the exact hit point, carrying the target's tag, becomes the cake's
        // target and is destroyed after one second; the delayed second cake aims at the same
        // object.
        GameObject accurateTarget = new GameObject();
        accurateTarget.transform.position = accuratePoint;
        accurateTarget.tag = target.tag;
        Destroy(accurateTarget, 1f);
        GameObject inst = playerCakesPool.GetPooledObject();
        inst.SetActive(true);
        inst.GetComponent<PlayerCake>().Initialize(accurateTarget);
        if (!infinitBonus)
        {
            cakesNumber--;
            UIManager.uim.AltRefreshAmmoPanel();
        }
        if (doubleBonus)
        {
            DOVirtual.DelayedCall(0.2f, () =>
                {
                    if (target != null)
                    {
                        inst = playerCakesPool.GetPooledObject();
                        inst.SetActive(true);
                        inst.GetComponent<PlayerCake>().Initialize(accurateTarget);
                        
                    }
                }, true);
        }
    }

    /// <summary>
    /// Point shots take no target object and get no double bonus.
    /// </summary>
    public void ShootAtPoint(Vector3 point)
    {
        GameObject inst = playerCakesPool.GetPooledObject();
        inst.SetActive(true);
        inst.GetComponent<PlayerCake>().Initialize(point);
        if (!infinitBonus)
        {
            cakesNumber--;
            UIManager.uim.AltRefreshAmmoPanel();
        }
    }

    public void RefillCakes()
	{
		cakesNumber = maxCakesNumber;
	}
}
