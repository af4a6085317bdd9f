/*
 * A pooled enemy character that peeks out, shoots cakes on a timer and leaves once it passes the
 * left border. When it is enabled within 5 units of the screen edges, OnEnable rolls new
 * properties, sets the skin and life bar, subscribes to Spine's End event and the bonus event, and
 * starts the shooting coroutine. Each Shoot plays the shoot animation, and State_End places a
 * pooled cake when that animation ends. Crossing the left border calls Deactivate without a kill
 * and disables the object, and OnDisable removes the subscriptions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using DG.Tweening;
using System.Collections;
using System.Linq;
using OBTAVEL;
using OBTAVEL.Audio;

public class BackCharacter : Character
{
    /// <summary>
    /// Each fired cake appears at this object's world position, with z forced to 0.
    /// </summary>
    public GameObject cakePosition;
    /// <summary>
    /// Holds the looping laugh started on a kill, so a later non-kill Deactivate or OnDisable can
    /// stop it.
    /// </summary>
    private PlayingSound laughSound;
    
	private void Awake()
	{
		// The Spine skeleton must sit on the first child, and it is set up here because Awake runs
		// before OnEnable uses its state and skeleton.
		characterAnimationController = transform.GetChild(0).GetComponent<SkeletonAnimation>();
        characterAnimationController.Initialize(overwrite: true);
	}

    void Start()
    {
        cakesPool = PoolManager.instance.GetPoolByName("Cakes");
    }

    void FixedUpdate()
	{
		// This is a fallback to the trigger exit: with the border at x = -10, the character is
		// removed once x < -12.
		if(transform.position.x < GameManager.gm.leftBorder.transform.position.x - 2f)
		{
			if(!deactivated)
			{
				// The guard keeps Deactivate from replaying the fall animations or, for a
				// non-kill, decrementing currentCharactersNumbers a second time.
				Deactivate(wasKilled: false);
			}
            gameObject.SetActive(false);
			GameManager.gm.activeAnimals.Remove(personType);
		}
	}

    private void State_End()
    {
        // This reads whatever track 0 is playing when the End event fires, not the entry passed to
        // OnStateEnd.
        var current_animation_name = characterAnimationController.state.GetCurrent(0).Animation.Name;
        if (current_animation_name.Equals(CharacterProperties.Animation.look_out_shoot.ToString()))
        {
            // Only the end of look_out_shoot spawns a cake, and the other animations ending do
            // nothing here.
            var cake = cakesPool.GetPooledObject();
            cake.SetActive(true);

            var hipo_position = cakePosition.transform.position;
            hipo_position.z = 0;
            cake.transform.position = hipo_position;
            
            cake.GetComponent<Cake>().Initialize(currentCakeLevel, true);
        }
    }

    private void OnStateEnd(TrackEntry entry)
    {
        State_End();
    }
    
    public void OnEnable()
	{
		// Setup only runs within 5 units past either screen edge; with left = -9 and right = 9, x
		// must lie between -14 and 14.
		if(transform.position.x > OBTAVEL.GetScreen.left - 5f)
		{
			if(transform.position.x < OBTAVEL.GetScreen.right + 5f)
			{	
                properties = new CharacterProperties(CharacterProperties.CharacterType.Back);
                characterAnimationController.skeleton.SetSkin(properties.skin);
                
                characterAnimationController.skeleton.SetAttachment("HClothes", null);
                characterAnimationController.skeleton.SetAttachment("HClothes2", null);

                characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.look_out.ToString(), false);
                characterAnimationController.state.AddAnimation(0, CharacterProperties.Animation.look_out_idel.ToString(), true, 0f);
                // OnDisable removes this handler unconditionally, and a C# -= on a handler that
                // was never added does nothing.
                characterAnimationController.state.End += OnStateEnd;

                Bonuses.OnJollyRojerRun += ApplyJollyRojer;

                gameObject.layer = LayerMask.NameToLayer("Touches");   
                
                StartCoroutine(ShootingControll());

                deactivated = false;
                isShooting = true;
                wasHitedByFirstDouble = false;
                // The life bar is shown only when the character has more than one life.
                showLifeBar = properties.lifes != 1 ? true : false;
                lifeBar.maxValue = properties.lifes;
                lifeBar.value = properties.lifes;
            }
		}
        // SetClothes runs even when the position check fails, so it reads the properties left by
        // the last in-range enable.
        SetClothes();
    }

    private void SetClothes()
    {
        var hippo_family = new List<string> { "George" };
        var personBase = characterAnimationController.GetComponent<PersonBase>();
        personBase.Init();
        
        var skin_to_person_type = new Dictionary<string, PersonType>()
        {
            {"George", PersonType.George},
            {"PigSon", PersonType.Archie},
            {"RaccoonSon", PersonType.Louie},
            {"PumaPapa", PersonType.Toni},
            {"DogSon", PersonType.Mark},
        };

        // A skin missing from this map makes the indexer throw KeyNotFoundException.
        personType = skin_to_person_type[properties.skin];
        
        if(hippo_family.Contains(properties.skin))
        {
            personBase.SetHippoFamilyClothes();
        }
        else
        {
            personBase.SetOtherCharactersClothes();
        }
    }

    private IEnumerator ShootingControll()
    {
        // The first shot waits one full interval, and the loop re-checks lives, isShooting and
        // level completion before every shot.
        yield return new WaitForSeconds(properties.shootingInterval / 2);
        yield return new WaitForSeconds(properties.shootingInterval / 2);

        while(properties.lifes > 0 && isShooting && !GameManager.gm.isLevelComplete)
        {
            Shoot();
            yield return new WaitForSeconds(properties.shootingInterval / 2);
            yield return new WaitForSeconds(properties.shootingInterval / 2);
        }
    }

    public void Shoot()
    {
        characterAnimationController.state.SetAnimation(0, CharacterProperties.Animation.look_out_shoot.ToString(),false);
        characterAnimationController.state.AddAnimation(0, CharacterProperties.Animation.look_out_idel.ToString(), true, 0f);
    }
    
    public void OnTriggerEnter2D(Collider2D coll)
    {
        // Entering the border only stops the shooting loop at its next check, and removal happens
        // on exit.
        if(coll.tag == "LeftBorder")
        {
            isShooting = false;
        }
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
        if(coll.tag == "LeftBorder")
        {
            Debug.Log(characterAnimationController.skeleton.skin.ToString() + " has exit left border");
            if(!deactivated)
            {
                Deactivate(wasKilled: false);
            }
            gameObject.SetActive(false);
            GameManager.gm.activeAnimals.Remove(personType);
        }
    }
    public override void Deactivate(bool wasKilled)
    {
		base.Deactivate(wasKilled);
        string gets_hit = CharacterProperties.Animation.gets_hit.ToString();
		string shooter_fall = CharacterProperties.Animation.shooter_fall.ToString();
		string laugh_lying = CharacterProperties.Animation.laugh_lying.ToString();

        characterAnimationController.state.SetAnimation(0, gets_hit, false);
        // Spine measures a positive delay from the start of the previous queued entry, so the fall
        // starts 0.365 s into gets_hit and the laugh loop 0.6 s into the fall.
        characterAnimationController.state.AddAnimation(0,shooter_fall, false, 0.365f);
        characterAnimationController.state.AddAnimation(0, laugh_lying, true, 0.6f);
		if(wasKilled)
		{
			// The integer Random.Range excludes its upper bound, so this picks child_laugh1 to
			// child_laugh4.
			laughSound = OBTAVEL.Audio.AudioControllerBase.Play($"child_laugh{Random.Range(1, 5)}").Volume(0.5f).Loop(true).Start();
			laughSound.Stop(5);
			laughSound.allowWarnings = false;

			ScoreController.IncreaseScore(properties.scorePoints);
			ScoreController.sc.RunCharacterCombo();
		}
		else
        {
			if(laughSound != null)
			{
				laughSound.Stop();
			}
			// Only non-kill exits lower the live character count, while kills add score and combo
			// instead.
			GameManager.gm.currentCharactersNumbers--;
		}		
		// Moving to Default takes the character off the Touches layer, so it no longer reacts to
		// taps.
		gameObject.layer = LayerMask.NameToLayer("Default");
        deactivated = true;
    }

	public void OnDisable()
	{
		if(laughSound != null)
		{
			laughSound.Stop();
		}
        characterAnimationController.state.End -= OnStateEnd;

        Bonuses.OnJollyRojerRun -= ApplyJollyRojer;
	}
}
