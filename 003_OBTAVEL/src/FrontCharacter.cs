/*
 * Drives a front-row character that rises into view, walks sideways and calls PutCakeOnHead on its
 * big cake at intervals. OnEnable resets the pooled instance, picks a direction from its spawn
 * side, loads the cake and starts ShootingControll, which counts down shootTimer and then calls
 * Shoot. LoadCake and OnCakeDestroyed both reset shootTimer, so a reload restarts a countdown
 * already running. Leaving the border it walks toward, or Deactivate, disables the object and
 * frees its skin in GameManager.activeAnimals. Deactivate also calls SetStopCreating(false), which
 * resumes the spawning that CreateFrontCharacter paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class FrontCharacter : Character
{
    [Space(5)]
    public Cake bigCake;
    public bool startWalking;
    public Transform cakePosition;

    private float destination;
    private float shootTimer;
    private bool isFirstTimeLoadCake = true;

    private void Awake()
    {
        characterAnimationController = transform.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>();
        characterAnimationController.Initialize(true);
    }

    public void OnEnable()
    {
        // Fresh properties on every enable, so the negated speed and the life count never carry
        // over when the pool reuses this object.
        properties = new CharacterProperties(CharacterProperties.CharacterType.Front);
        Bonuses.OnJollyRojerRun += ApplyJollyRojer;
        characterAnimationController.skeleton.SetSkin(properties.skin);
        characterAnimationController.skeleton.SetAttachment("HClothes", null);
        characterAnimationController.skeleton.SetAttachment("HClothes2", null);
        characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.look_out.ToString(), false);
        characterAnimationController.state.AddAnimation(0, CharacterProperties.Animation.look_out_idel.ToString(), true, 0);
        // Moves to y = -2 over one second while the look_out animation plays.
        transform.DOMoveY(-2, 1);
        // A character spawned left of x = 0 walks right; otherwise speed is negated so Update
        // moves it left, e.g. 1.5 becomes -1.5.
        if (transform.position.x < 0)
        {
            destination = GameManager.gm.rightMidSpawn.transform.position.x;
        }
        else
        {
            properties.speed *= -1;
            destination = GameManager.gm.leftMidSpawn.transform.position.x;
        }

        // A character with a single life gets no life bar.
        if (properties.lifes == 1)
        {
            showLifeBar = false;
        }
        else
        {
            showLifeBar = true;
        }
        // A pooled object keeps the flags of its previous run, so each one is reset here before
        // shooting starts.
        startWalking = true;
        deactivated = false;
        isShooting = true;
        wasHitedByFirstDouble = false;
        isFirstTimeLoadCake = true;
        // Child 0 holds the skeleton (see Awake) and child 1 marks where the cake sits.
        cakePosition = transform.GetChild(1).transform;
        LoadCake();
        StartCoroutine(ShootingControll());
        lifeBar.maxValue = properties.lifes;
        lifeBar.value = properties.lifes;
        SetClothes();
    }

    private void SetClothes()
    {
        List<string> hippoFamily = new List<string>() { "George" };
        Dictionary<string, PersonType> nameToPersonType = new Dictionary<string, PersonType>
        {
            {"George", PersonType.George},
            {"PigSon", PersonType.Archie},
            {"RaccoonSon", PersonType.Louie},
            {"PumaPapa", PersonType.Toni},
            {"DogSon", PersonType.Mark}
        };
        var personBase = characterAnimationController.GetComponent<PersonBase>();
        // properties.skin must be one of the five keys above, or the dictionary indexer throws
        // KeyNotFoundException.
        personType = nameToPersonType[properties.skin];
        personBase.Init();
        personBase.ResetFullClothes();
        // Only the "George" skin gets the hippo-family outfit; every other skin gets the
        // other-characters outfit.
        if (hippoFamily.Contains(properties.skin))
        {
            personBase.SetHippoFamilyClothes();
        }
        else
        {
            personBase.SetOtherCharactersClothes();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (startWalking)
        {
            transform.position += new Vector3(properties.speed * Time.deltaTime, 0, 0);
        }
    }

    void LoadCake()
    {
        isFirstTimeLoadCake = false;
        bigCake.gameObject.SetActive(true);
        bigCake.transform.position = cakePosition.transform.position;

        bigCake.InitializeByFront(currentCakeLevel, gameObject);

        // Resetting shootTimer here restarts any countdown in ShootingControll, so a new cake
        // waits a full interval.
        shootTimer = properties.shootingInterval;
    }

    public void OnCakeDestroyed()
    {
        characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.look_out_idel.ToString(), true);
        shootTimer = properties.shootingInterval;
        // The cake reloads after 1.5 s; the true argument makes this DOTween delay ignore
        // Time.timeScale.
        DOVirtual.DelayedCall(1.5f, LoadCake, true);
    }

    /* When Shooting is Active Character is shooting ones per certain time.
     */
    IEnumerator ShootingControll()
    {
        // One-second grace period before the first countdown.
        yield return new WaitForSeconds(1);
        while (properties.lifes > 0 && isShooting && !GameManager.gm.isLevelComplete)
        {
            shootTimer = properties.shootingInterval;
            // Counts down in 0.2 s steps, so an interval of 1 takes five ticks, about one second;
            // a reset of shootTimer during the loop lengthens the wait.
            while (shootTimer > 0)
            {
                shootTimer -= 0.2f;
                yield return new WaitForSeconds(0.2f);
            }

            // Within 8 units of either border the coroutine ends for good; a new one starts only
            // on the next OnEnable.
            if (Vector3.Distance(this.transform.position, GameManager.gm.leftBorder.transform.position) < 8 || Vector3.Distance(this.transform.position, GameManager.gm.rightBorder.transform.position) < 8)
            {
                yield break;
            }

            Shoot();
        }
    }

    public void Shoot()
    {
        print("Front =====>>>>>>>>>>>>> Shoot");
        // Halves the skeleton's playback speed; nothing in this class sets it back.
        characterAnimationController.timeScale = 0.5f;

        characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.look_out_shoot.ToString(), false);
        characterAnimationController.state.AddAnimation(0, CharacterProperties.Animation.look_out_idel.ToString(), true, 0);

        // A deactivated character still plays the shoot animation but no longer delivers its cake.
        if (bigCake != null && !deactivated)
        {
            bigCake.PutCakeOnHead(GameManager.gm.gameObject);
        }
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        // Entering the trigger of the border it is heading toward (left when speed ≤ 0, right when
        // speed > 0) clears isShooting, which ends the ShootingControll loop at its next check.
        if (coll.tag == "LeftBorder" && properties.speed <= 0)
        {
            isShooting = false;
        }
        else if (coll.tag == "RightBorder" && properties.speed > 0)
        {
            isShooting = false;
        }
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
        // Leaving that same border means it has walked off screen. It is deactivated as not killed
        // if still active, then disabled, and its skin is freed for GetRandomSkin.
        if (coll.tag == "LeftBorder" && properties.speed <= 0)
        {
            if (!deactivated)
            {
                Deactivate(false);
            }
            gameObject.SetActive(false);
            GameManager.gm.activeAnimals.Remove(personType);
        }
        else if (coll.tag == "RightBorder" && properties.speed > 0)
        {
            if (!deactivated)
            {
                Deactivate(false);
            }
            gameObject.SetActive(false);
            GameManager.gm.activeAnimals.Remove(personType);
        }
    }

    public override void Deactivate(bool wasKilled)
    {
        base.Deactivate(wasKilled);
        characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.gets_hit.ToString(), false);
        characterAnimationController.state.AddAnimation(0, CharacterProperties.Animation.laugh.ToString(), true, 0);

        // Resets shootTimer and schedules a cake reload 1.5 s later.
        OnCakeDestroyed();

        if (wasKilled)
        {
            ScoreController.IncreaseScore(properties.scorePoints);
            ScoreController.sc.RunCharacterCombo();
            UIManager.uim.CreateFloatingText("+" + properties.scorePoints, this.transform.position + new Vector3(0, 1f, 0), CharacterProperties.CharacterType.Back);
        }
        else
        {
            // Only the not-killed path decrements currentCharactersNumbers here.
            GameManager.gm.currentCharactersNumbers--;
        }
        deactivated = true;
        // Lifts the spawn pause that CreateFrontCharacter set and makes the next spawn due at
        // once, unless the level timer has run out.
        GameManager.gm.SetStopCreating(false);
        // Moving to Default takes it off the Touches layer, which OnDisable restores for the next
        // reuse.
        gameObject.layer = LayerMask.NameToLayer("Default");
        // Slides down to y = -8 over one second, then disables; List.Remove does nothing if
        // OnTriggerExit2D already removed the skin.
        transform.DOMoveY(-8, 1).OnComplete(() => 
        {
            gameObject.SetActive(false);
            GameManager.gm.activeAnimals.Remove(personType);
        });
    }

    public void OnDisable()
    {
        gameObject.layer = LayerMask.NameToLayer("Touches");
        // Pairs with the subscription in OnEnable, so a pooled instance is subscribed only while
        // enabled.
        Bonuses.OnJollyRojerRun -= ApplyJollyRojer;
    }
}
