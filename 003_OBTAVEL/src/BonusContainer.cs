/*
 * Turns a box or basket into a one-time bonus dispenser that picks bonuses by weighted random.
 * OnEnable resets the used flag and totals the weights, here 79. UseBonus copies the weights,
 * spawns bonusesToSpawn bonuses under the game ground and plays the box or basket animation.
 * GetRandomBonus zeroes each chosen weight, so one use cannot repeat a type, and ClearUsedBonuses
 * afterwards adds the removed weight back into the total.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;

public class BonusContainer : MonoBehaviour
{
    /// <summary>
    /// Index i is the weight of the Bonuses.BonusType with the same numeric value.
    /// </summary>
    private int[] weightOfBonus = {5, 1, 4, 3, 55, 7, 4};
    private int[] currentWeightOfBonus = new int[7];
    private List<int> currentlyUsedBonuses = new List<int>();

    private int probabilityOfDoubleBonus = 60;

    public GameObject bonusPrefab;
    public SkeletonAnimation animationController;
    public bool isBox;
    public bool isBasket;

    private int sumOfBonusWaights;
    private string animationName;

    private bool isUsed;


    private void Awake()
    {
        animationController = transform.GetChild(0).GetComponent<SkeletonAnimation>();
        animationController.Initialize(true);
    }

    public void OnEnable()
    {
        isUsed = false;
        sumOfBonusWaights = 0;
        for (int i = 0; i < 7; ++i)
        {
            sumOfBonusWaights += weightOfBonus[i];
        }

        gameObject.layer = LayerMask.NameToLayer("Touches");
        animationController.state.SetAnimation(0, "IdleBox", true);
    }

    public void UseBonus()
    {
        if(!isUsed)
        {
            // The flag and the switch to the Default layer make any later tap ignored until the
            // object is enabled again.
            isUsed = true;
            gameObject.layer = LayerMask.NameToLayer("Default");

            currentWeightOfBonus = (int[])weightOfBonus.Clone();

            int bonusesToSpawn = 1;
            for(int i = 0; i < bonusesToSpawn; ++i)
            {
                GameObject newBonus = Instantiate(bonusPrefab, transform.position, new Quaternion());
                newBonus.transform.SetParent(GameManager.gm.gameGround.transform);
                newBonus.GetComponent<Bonuses>().Initialize(GetRandomBonus());
            }

            ClearUsedBonuses();
            if(isBox)
            {
                animationController.state.SetAnimation(0, "box", false);
            }
            else if(isBasket)
            {
                animationController.state.SetAnimation(0, "basket", false);
            }
        }
    }

    public Bonuses.BonusType GetRandomBonus()
    {
        int i = 0;
        int MaxBonusWeight = weightOfBonus[i];
        // The draw runs from 1 to the total weight and walks the cumulative weights 5, 6, 10, 13,
        // 68; a draw of 60 ends at index 4 and 7 ends at index 2.
        int randomWeight = Random.Range(1, sumOfBonusWaights + 1);
        while(randomWeight > MaxBonusWeight)
        {
            i += 1;
            MaxBonusWeight += currentWeightOfBonus[i];
        }
        AddUsedBonus(i);
        return (Bonuses.BonusType)i;
    }

    private void AddUsedBonus(int bonusToAdd)
    {
        currentlyUsedBonuses.Add(bonusToAdd);
        // Removing the weight from the total and zeroing its copy keeps the same type from being
        // chosen twice during one use.
        sumOfBonusWaights -= weightOfBonus[bonusToAdd];
        currentWeightOfBonus[bonusToAdd] = 0;
    }

    private void ClearUsedBonuses()
    {
        // This restores the weight of the first recorded bonus, and also of the second when
        // exactly two are recorded.
        sumOfBonusWaights += weightOfBonus[currentlyUsedBonuses[0]];
        if(currentlyUsedBonuses.Count == 2)
        {
            sumOfBonusWaights += weightOfBonus[currentlyUsedBonuses[1]];
        }
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
        if(coll.tag == "LeftBorder")
        {
            // Leaving past the left border only disables the object, and OnEnable resets it for
            // its next use.
            gameObject.SetActive(false);
        }
    }
}
