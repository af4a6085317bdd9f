/*
 * Runs one collectible bonus from its toss to its effect. Initialize fixes the type, pushes the
 * body and schedules UseBonus. UseBonus applies the effect once. Instant bonuses change score or
 * PlayerBehaviour and destroy the object right away. Timed bonuses start a coroutine that sets a
 * player flag, counts down the shared bonus panel, then clears the flag and destroys the object.
 * The statics mark which timed bonus drives the panel and which Double run owns the doubleBonus
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class Bonuses : MonoBehaviour
{
    public enum BonusType
    {
        Score,
        PlusCake,
        JollyRoger,
        Double,
        Infinit,
        Helmet,
        SecretWindow
    }

    /// <summary>
    /// Holds the type number of the timed bonus used last. Only the coroutine whose type matches
    /// refreshes the panel, so a newer timed bonus takes the panel over.
    /// </summary>
    public static int currentBonusAnimation = 0;
    /// <summary>
    /// The Double bonus that started last. An older Double countdown that ends leaves doubleBonus
    /// set, because it is no longer the owner.
    /// </summary>
    static Bonuses doubleBonusOwner;

    public BonusType bonusType;

    public static event JollyRojerEvent OnJollyRojerRun;
    public delegate void JollyRojerEvent();

    public SkeletonAnimation animationController;
    /// <summary>
    /// Seconds left in a timed countdown; it stays 0 for instant types and ends at or below 0.
    /// OnTriggerExit2D reads it.
    /// </summary>
    float timer;
    int doubleBonusTime = 7;
    int infinitBonusTime = 12;
    int helmetBonusTime = 12;

    /// <summary>
    /// Cleared on first use, so the effect runs only once, whether UseBonus comes from Invoke or a
    /// direct call.
    /// </summary>
    private bool isActive = true;

    public void Initialize(BonusType type)
    {
        // With 9 cakes a cake bonus pays score instead. From 7, PlusCakeBonus adds at most 2,
        // which reaches this 9.
        if (type == BonusType.PlusCake && PlayerBehaviour.pb.maxCakesNumber == 9)
            bonusType = BonusType.Score;
        else
            bonusType = type;

        // The upward force is 200. The sideways push is a whole number from -100 to 99, because
        // the int Range excludes its maximum.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-100, 100), 200)); 
        // The int Range gives 3 or 4, so the effect fires 3 or 4 seconds after the toss.
        Invoke("UseBonus", UnityEngine.Random.Range(3, 5));

        // This checks the GameObject's name, not bonusType. Slot "1" gets the attachment named by
        // the type number; Helmet, for example, uses "5".
        if (name != "SecretWindow")
            animationController.skeleton.SetAttachment("1", ((int)bonusType).ToString());

        DOVirtual.DelayedCall(1f, () => animationController.state.SetAnimation(0, "Jump", true));
    }

    public void UseBonus()
    {
        if (isActive)
        {
            isActive = false;

            if (name != "SecretWindow")
                animationController.gameObject.SetActive(false);

            switch (bonusType)
            {
                case BonusType.Score:
                    ScoreBonus();
                    break;
                case BonusType.PlusCake:
                    PlusCakeBonus();
                    break;
                case BonusType.JollyRoger:
                    JollyRogerBonus();
                    break;
                case BonusType.Double:
                    // Only the three timed types claim the panel marker, just before their
                    // countdown starts.
                    currentBonusAnimation = (int)bonusType;
                    DoubleBonus();
                    break;
                case BonusType.Infinit:
                    currentBonusAnimation = (int)bonusType;
                    InfinitBonus();
                    break;
                case BonusType.Helmet:
                    currentBonusAnimation = (int)bonusType;
                    HelmetBonus();
                    break;
                case BonusType.SecretWindow:
                    SecretWindowBonus();
                    break;
            }
        }
    }

    void ScoreBonus()
    {
        ScoreController.IncreaseScore(200);
        UIManager.uim.CreateFloatingText("Bonus +" + 200);
        Destroy(gameObject);
    }

    void PlusCakeBonus()
    {
        int bonusValue = 0;

        // At 7 cakes the bonus adds 1 or 2 with equal odds. A 2 also swaps the sprite to entry 7
        // of bonusSprites.
        if (PlayerBehaviour.pb.maxCakesNumber == 7)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                GetComponent<SpriteRenderer>().sprite = UIManager.uim.bonusSprites[7];
                bonusValue = 2;
            }
            else
            {
                bonusValue = 1;
            }
        }
        else
        {
            bonusValue = 1;
        }

        if (bonusValue != 0)
        {
            PlayerBehaviour.pb.maxCakesNumber += bonusValue;
            UIManager.uim.AltReloadButton();
        }

        // The text reads "+1cake" or "+2cakes".
        UIManager.uim.CreateFloatingText("+" + bonusValue + "cake" + (bonusValue == 2 ? "s" : string.Empty));
        Destroy(gameObject);
    }

    void JollyRogerBonus()
    {
        UIManager.uim.CreateFloatingText("Jolly Roger");
        // Here the flag is only stored. StartJollyRoger later raises OnJollyRojerRun and clears
        // it.
        PlayerBehaviour.pb.jollyRogerBonus = true;
        Destroy(gameObject);
    }

    public static void StartJollyRoger()
    {
        // The event is null when nothing has subscribed.
        if (OnJollyRojerRun != null)
            OnJollyRojerRun();

        PlayerBehaviour.pb.jollyRogerBonus = false;
    }

    void DoubleBonus()
    {
        UIManager.uim.CreateFloatingText("Double shoot");
        // This stops only this component's coroutines, so a countdown can't run twice on this
        // object.
        StopAllCoroutines();
        StartCoroutine(DoubleBonusCoroutine());
        // The sprite is hidden but the object stays alive until the countdown ends. Destroying it
        // would also stop the coroutine.
        GetComponent<SpriteRenderer>().enabled = false;
    }


    IEnumerator DoubleBonusCoroutine()
    {
        PlayerBehaviour.pb.doubleBonus = true;
        doubleBonusOwner = this;

        UIManager.uim.ActivateBonusPanel(bonusType);

        timer = doubleBonusTime;

        while (timer > 0)
        {
            // The countdown steps by 0.1 s. For 7 seconds that is about 70 steps, with the fill
            // going 6.9/7, 6.8/7 and so on toward 0.
            timer -= 0.1f;

            if (currentBonusAnimation == (int)bonusType)
                UIManager.uim.RefreshBonusPanel(timer / (float)doubleBonusTime);

            yield return new WaitForSeconds(0.1f);
        }

        if (doubleBonusOwner == this)
            PlayerBehaviour.pb.doubleBonus = false;

        UIManager.uim.DisactivateBonusPanel();
        Destroy(gameObject);
    }


    void InfinitBonus()
    {
        UIManager.uim.CreateFloatingText("Infinit ");
        StopAllCoroutines();
        StartCoroutine(InfinitBonusCoroutine());
        GetComponent<SpriteRenderer>().enabled = false;
    }


    IEnumerator InfinitBonusCoroutine()
    {
        PlayerBehaviour.pb.infinitBonus = true;

        UIManager.uim.ActivateBonusPanel(bonusType);

        timer = infinitBonusTime;

        while (timer > 0)
        {
            timer -= 0.1f;

            if (currentBonusAnimation == (int)bonusType)
                UIManager.uim.RefreshBonusPanel(timer / (float)infinitBonusTime);

            yield return new WaitForSeconds(0.1f);
        }

        // Unlike Double, this flag is cleared with no owner check.
        PlayerBehaviour.pb.infinitBonus = false;

        UIManager.uim.DisactivateBonusPanel();
        Destroy(gameObject);
    }


    void HelmetBonus()
    {
        UIManager.uim.CreateFloatingText("Helmet ");
        StopAllCoroutines();
        StartCoroutine(HelmetBonusCoroutine());
        GetComponent<SpriteRenderer>().enabled = false;
    }


    IEnumerator HelmetBonusCoroutine()
    {
        PlayerBehaviour.pb.helmetBonus = true;

        UIManager.uim.ActivateBonusPanel(bonusType);

        timer = helmetBonusTime;

        while (timer > 0)
        {
            timer -= 0.1f;

            if (currentBonusAnimation == (int)bonusType)
                UIManager.uim.RefreshBonusPanel(timer / (float)helmetBonusTime);

            yield return new WaitForSeconds(0.1f);
        }

        PlayerBehaviour.pb.helmetBonus = false;

        UIManager.uim.DisactivateBonusPanel();
        Destroy(gameObject);
    }


    void SecretWindowBonus()
    {
        UIManager.uim.CreateFloatingText("Secret window bonus");

        // Spawns bonusContainer at the bonus. It grows to 0.8 in 0.5 s, shrinks to 0.5 in 0.5 s,
        // then moves to the origin over 3 s.
        GameObject inst = Instantiate(GameManager.gm.bonusContainer, transform.position, default(Quaternion));
        inst.transform.DOScale(0.8f, 0.5f).OnComplete(() =>
          {
              inst.transform.DOScale(0.5f, 0.5f).OnComplete(() =>
              {
                  inst.transform.DOMove(new Vector3(0, 0, 0), 3f);
              });
          });
    }

    public static void PipeBonus()
    {
        // Plays "animation" once on the first child of the object named BonusPipe. That object and
        // a SkeletonAnimation child must exist, or this call throws.
        GameObject.Find("BonusPipe").transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(0, "animation", false);

        // Runs the same grow, shrink and move sequence, from x = -2 to x = -1.5.
        GameObject inst = Instantiate(GameManager.gm.bonusContainer, new Vector3(-2, 0, 0), default(Quaternion));
        inst.transform.DOScale(0.8f, 0.5f).OnComplete(() =>
        {
            inst.transform.DOScale(0.5f, 0.5f).OnComplete(() =>
            {
                inst.transform.DOMove(new Vector3(-1.5f, 0, 0), 3f);
            });
        });
    }

    /// <summary>
    /// At the left border a finished countdown removes the bonus at once. Otherwise removal waits
    /// timer + 1 seconds. For example, 4 s left gives a 5 s wait, and an instant type with timer 0
    /// waits 1 s.
    /// </summary>
    public void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.tag == "LeftBorder")
        {
            if (timer < 0)
            {
                Debug.Log("destroy " + bonusType.ToString());
                UIManager.uim.DisactivateBonusPanel();
                Destroy(gameObject);
            }
            else
                DOVirtual.DelayedCall(timer + 1, () => 
                 {
                     Debug.Log("destroy " + bonusType.ToString());
                     UIManager.uim.DisactivateBonusPanel(); Destroy(gameObject);
                 }).SetTarget(this);
        }
    }

    void OnDestroy()
    {
        // Kills every tween targeted at this component, including the delayed removal set in
        // OnTriggerExit2D.
        DOTween.Kill(this);
        // Clears the Infinit flag even if the object is destroyed before its countdown clears it.
        if (bonusType == BonusType.Infinit)
            PlayerBehaviour.pb.infinitBonus = false;
    }
}
