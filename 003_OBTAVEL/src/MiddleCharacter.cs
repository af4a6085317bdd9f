/*
 * Controls a middle-row character that either walks across or stands still, shooting cakes at
 * fixed intervals. GameManager enables a pooled instance, whose OnEnable resets properties and
 * clothes, and then calls Initialize to choose walking or standing. Shooting starts only when
 * OnTriggerExit2D sees it leave a border it is not heading toward. Shoot plays the animation, and
 * State_End spawns the cake when the shoot animation ends. Walking off the screen on its heading
 * side disables the character and frees its skin in GameManager.activeAnimals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using DG.Tweening;
using OBTAVEL.Audio;

public class MiddleCharacter : Character
{
    /// <summary>
    /// Base scale; GameManager subtracts a depth-based amount from x and y.
    /// </summary>
    public static Vector3 defaultScale = new Vector3(0.3f, 0.3f, 0.3f);
    public bool isWalking;
    public GameObject cakePosition;

    private float destination;
    PlayingSound laughSound;
    void Awake()
    {
        cakesPool = PoolManager.instance.GetPoolByName("Cakes");
        characterAnimationController = transform.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>();
        characterAnimationController.Initialize(true);
        // Spine raises Start and End for every track entry, so the handlers filter by the current
        // animation name.
        characterAnimationController.state.Start += delegate {
            State_Start();
        };
        characterAnimationController.state.End += delegate
        {
            State_End();
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (isWalking)
        {
            transform.position += new Vector3(properties.speed * Time.deltaTime, 0, 0);
        }
    }

    public void OnEnable()
    {
        // Detaches from gameGround, where standing or deactivated characters were parented.
        transform.parent = null;
        // New properties on every enable, so the speed and the halved interval set by Initialize
        // never compound across reuses.
        properties = new CharacterProperties(CharacterProperties.CharacterType.Mid);
        characterAnimationController.skeleton.SetSkin(properties.skin);
        characterAnimationController.skeleton.SetAttachment("HClothes", null);
        characterAnimationController.skeleton.SetAttachment("HClothes2", null);
        Bonuses.OnJollyRojerRun += ApplyJollyRojer;
        if (properties.lifes == 1)
        {
            showLifeBar = false;
        }
        else
        {
            showLifeBar = true;
        }
        deactivated = false;
        isShooting = true;
        isWalking = true;
        wasHitedByFirstDouble = false;
        lifeBar.maxValue = properties.lifes;
        lifeBar.value = properties.lifes;
        SetClothes();
    }

    void SetClothes()
    {
        Dictionary<string, PersonType> nameToPersonType = new Dictionary<string, PersonType>
        {
            {"George", PersonType.George},
            {"PigSon", PersonType.Archie},
            {"RaccoonSon", PersonType.Louie},
            {"PumaPapa", PersonType.Toni},
            {"DogSon", PersonType.Mark}
        };
        List<string> hippoFamily = new List<string>() { "George" };
        var personBase = characterAnimationController.GetComponent<PersonBase>();
        // The type is set on PersonBase before Init, and personType is then read back from it.
        personBase.type = nameToPersonType[properties.skin];
        personBase.Init();
        personType = personBase.type;

        if (hippoFamily.Contains(properties.skin))
        {
            personBase.SetHippoFamilyClothes();
        }
        else
        {
            personBase.SetOtherCharactersClothes();
        }

    }

    void State_Start()
    {
         string animationName = characterAnimationController.state.GetCurrent(0).Animation.Name;
         // Clothes are reapplied each time the Idle animation starts.
         if (animationName.Equals("Idle"))
         {
             SetClothes();
         }
     }
     void State_End()
     {
        string animationName = characterAnimationController.state.GetCurrent(0).Animation.Name;
        // The cake appears when the shoot animation ends, at cakePosition, with the current cake
        // level.
        if (animationName.Equals("shoot"))
         {
            GameObject cakeInstance = Instantiate(GameManager.gm.cakePrefab, cakePosition.transform.position, transform.rotation);
            cakeInstance.GetComponent<Cake>().Initialize(currentCakeLevel, false);
         }
     }

    public void Initialize(bool isCharacterWalking)
    {
        isWalking = isCharacterWalking;
        hitsInRow = 0;
        characterAnimationController.gameObject.SetActive(true);
        if (isWalking)
        {
            characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.walk.ToString(), true);
            tag = "RunningCharacter";
            // Within one unit of the left spawn it walks right at 0.5–1 units/s; otherwise it is
            // turned around and walks left, faster, at 1.5–2.
            if (Vector3.Distance(transform.position, GameManager.gm.leftMidSpawn.position) < 1)
            {
                properties.speed = UnityEngine.Random.Range(0.5f, 1f);
                destination = GameManager.gm.rightMidSpawn.transform.position.x;
            }
            else
            {
                transform.rotation = new Quaternion(0, 180, 0, 0);
                properties.speed = -UnityEngine.Random.Range(1.5f, 2f);
                destination = GameManager.gm.leftMidSpawn.transform.position.x;
            }
        }
        else
        {
            characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.Idle.ToString(), true);
            // A standing character shoots twice as often, e.g. an interval of 4 becomes 2.
            properties.shootingInterval /= 2;
        }
    }

    /* When Shooting is Active Character is shooting ones per certain time.
     */
    IEnumerator ShootingControll()
    {
        // The first shot waits a full interval; the loop stops once lifes reaches zero, isShooting
        // is cleared or the level completes.
        yield return new WaitForSeconds(properties.shootingInterval);
        while (properties.lifes > 0 && isShooting && !GameManager.gm.isLevelComplete)
        {
            Shoot();
            yield return new WaitForSeconds(properties.shootingInterval);
        }
    }

    public void Shoot()
    {
        characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.shoot.ToString(), false);
        // Queues the walk or Idle loop to resume after the one-shot shoot animation.
        characterAnimationController.state.AddAnimation(0, isWalking ? CharacterProperties.Animation.walk.ToString() : CharacterProperties.Animation.Idle.ToString(), true, 0);
        // Пуля выстреливает в конце анимации
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        // Entering the border it walks toward clears isShooting, so the loop stops at its next
        // check.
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
        // Leaving the left border while heading left, or after being deactivated, means it is off
        // screen: deactivate as not killed if needed, then disable and free the skin.
        if (coll.tag == "LeftBorder" && properties.speed <= 0 || (coll.tag == "LeftBorder" && deactivated))
        {
            if (!deactivated)
            {
                Deactivate(false);
            }
            gameObject.SetActive(false);
            GameManager.gm.activeAnimals.Remove(personType);
        }
        else if (coll.tag == "LeftBorder")
        {
            StartCoroutine(ShootingControll());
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
        else if (coll.tag == "RightBorder")
        {
            StartCoroutine(ShootingControll());
        }
    }

    public override void Deactivate(bool wasKilled)
    {
        base.Deactivate(wasKilled);
        // Restores normal playback speed for the fall sequence.
        characterAnimationController.timeScale = 1f;
        characterAnimationController.state.SetAnimation(0, "gets_hit", false);
        // The fall is queued with a 0.365 s delay, and the laugh_lying loop follows with a 0.6 s
        // delay.
        characterAnimationController.state.AddAnimation(0, "shooter_fall", false, 0.365f);
        characterAnimationController.state.AddAnimation(0, "laugh_lying", true, 0.6f);

        if (wasKilled)
        {
            // Random.Range(1, 5) on ints yields 1 to 4, choosing one of four laugh clips, which
            // plays looping at volume 0.8.
            laughSound = AudioControllerBase.Play("child_laugh" + UnityEngine.Random.Range(1, 5)).Volume(0.8f).Loop().Start();
            laughSound.Stop(6);
            laughSound.allowWarnings = false;
            ScoreController.IncreaseScore(properties.scorePoints);
            ScoreController.sc.RunCharacterCombo();
            UIManager.uim.CreateFloatingText("+" + properties.scorePoints, this.transform.position + new Vector3(0, 1f, 0), CharacterProperties.CharacterType.Back);
        }
        else
        {
            // Leaving without being killed stops any laugh still playing and decrements
            // currentCharactersNumbers.
            if (laughSound != null)
            {
                laughSound.Stop();
            }
            GameManager.gm.currentCharactersNumbers--;
        }
        // Parented to gameGround, the lying character follows that transform, and clearing
        // isWalking stops Update from moving it.
        transform.SetParent(GameManager.gm.gameGround.transform);
        deactivated = true;
        isWalking = false;
    }

    public void OnDisable()
    {
        if (laughSound != null)
        {
            laughSound.Stop();
        }
        // Clears the rotation that Initialize may have set, and restores the Touches layer for the
        // next use.
        transform.rotation = new Quaternion();
        gameObject.layer = LayerMask.NameToLayer("Touches");
        characterAnimationController.state.End -= delegate
        {
            State_End();
        };
        characterAnimationController.state.Start -= delegate
        {
            State_Start();
        };
        Bonuses.OnJollyRojerRun -= ApplyJollyRojer;
    }
}
