/*
 * Counts consecutive character hits within a time window and pays bonus points on the 2nd to 5th
 * hit. The first hit starts a coroutine that counts down comboKillTime once per second. Each later
 * hit resets the countdown, and when it reaches zero the chain is cleared. IncreaseScore adds to
 * the GameManager score and refreshes the score text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    public static ScoreController sc;

    public int comboKillTime;
    
    [Space(5)]
    public int x2HitBonus;
    public int x3HitBonus;
    public int x4HitBonus;
    public int x5HitBonus;

    [Space(5)]
    public int x5CakeBonus;
    public int x10CakeBonus;
    public int x15CakeBonus;
    public int x20CakeBonus;

    private int comboTimer;

    private int charactersInRow;
    private int cakesInRow;

    private void Awake()
    {
        if (sc == null)
        {
            sc = this;
        }
    }

    public void RunCharacterCombo()
    {
        // Any character hit breaks the cake streak.
        cakesInRow = 0;
        if (charactersInRow > 0)
        {
            // Resetting the timer makes the window count from the latest hit. For example, with
            // comboKillTime 3 the chain ends about 3 s after the last hit.
            comboTimer = comboKillTime;
            charactersInRow++;
            string floatingText = string.Empty;
            switch (charactersInRow)
            {
                case 2:
                    IncreaseScore(x2HitBonus);
                    floatingText = "x2 hit +" + x2HitBonus;
                    break;
                case 3:
                    IncreaseScore(x3HitBonus);
                    floatingText = "x3 hit +" + x3HitBonus;
                    break;
                case 4:
                    IncreaseScore(x4HitBonus);
                    floatingText = "x4 hit +" + x4HitBonus;
                    break;
                case 5:
                    IncreaseScore(x5HitBonus);
                    floatingText = "x5 hit +" + x5HitBonus;
                    break;
                // Hits after the fifth pay nothing, and the floating text below is then created
                // with an empty string.
                default:
                    break;
            }
            UIManager.uim.CreateFloatingText(floatingText, new Vector3(0,3,0), true);
        }
        else
        {
            // The countdown coroutine starts only on the first hit; later hits just refresh
            // comboTimer, so only one coroutine runs per chain.
            charactersInRow = 1;
            comboTimer = comboKillTime;
            StartCoroutine(ComboTimer());
        }
    }

    public IEnumerator ComboTimer()
    {
        // With comboKillTime at zero or below, the loop is skipped and the chain resets
        // immediately, so no combo is ever paid.
        while (comboTimer > 0)
        {
            yield return new WaitForSeconds(1f);
            --comboTimer;
        }
        charactersInRow = 0;
    }

    public static void IncreaseScore(int scorePoints)
    {
        GameManager.gm.currentScore += scorePoints;
        UIManager.uim.RefreshScoreText(GameManager.gm.currentScore);
    }
}
