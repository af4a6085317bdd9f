/*
 * Runs a timed level as a singleton that spawns characters onto three lines, counts down the time
 * and ends with a narrator phrase. Update calls CreateCharacter whenever nextCreateCall is due and
 * stopCreating is false. CreateCharacter caps the number of live characters and picks a line
 * through GetCharacterLine. Back characters use spawns registered through AddSpawn, while middle
 * and front characters come from pools. currentCharactersNumbers and activeAnimals are shared with
 * the character classes, which update them as characters leave, and SetStopCreating lets a front
 * character pause and resume spawning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;

public class GameManager : GameControllerBase
{
    public static GameManager gm;

    public enum Lines
    {
        Back,
        Middle,
        Front
    }

    List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-52", 0.5f),
        new PhraseSet("hp-53", 0.5f)
    };

    List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-57", 0.5f)
    };


    List<PersonType> characterSkins = new List<PersonType>()
    {
        PersonType.George, PersonType.Archie, PersonType.Louie, PersonType.Toni, PersonType.Mark
    };

    /// <summary>
    /// GetRandomSkin maps each PersonType to the skin name that the characters' SetClothes maps
    /// back to a PersonType.
    /// </summary>
    Dictionary<PersonType, string> characters = new Dictionary<PersonType, string>
    {
        {PersonType.George, "George"},
        {PersonType.Archie, "PigSon"},
        {PersonType.Louie, "RaccoonSon"},
        {PersonType.Toni, "PumaPapa"},
        {PersonType.Mark, "DogSon"}
    };

    [Space(5)]
    [Header("Prefabs referenses:")]
    public GameObject leftBorder;
    public GameObject rightBorder;
    public GameObject gameGround;
    public GameObject cakePrefab;
    public GameObject bonusContainer;
    public PersonSpineTalker narator;

    [Space(5)]
    public Transform middleBottom;
    public Transform leftMidSpawn;
    public Transform rightMidSpawn;
    public Transform leftFrontSpawn;
    public Transform rightFrontSpawn;

    private bool stopCreating;    
    [HideInInspector]
    public bool isLevelComplete;
    [HideInInspector]
    public int currentCharactersNumbers;
    [HideInInspector]
    public int currentScore;

    public List<PersonType> activeAnimals;

    public int levelDuration;

    List<GameObject> availableSpawns;
    ObjectPooler midCharacterPool;
    ObjectPooler frontCharacterPool;
    /// <summary>
    /// Weights for Back, Middle and Front, read cumulatively by GetCharacterLine.
    /// </summary>
    int[] persentagesOfCharactersAtLines = { 45, 35, 20 };
    int charactersAtOneTime;
    float timeBeforeNewCharacterCreated;
    float nextCreateCall;
    float levelTimer;
    NewPool.Pool creamSplashPool;
    protected override void Awake()
    {
        base.Awake();
        // Only the first instance is stored in gm.
        if (gm == null)
        {
            gm = this;
        }
        availableSpawns = new List<GameObject>();
        activeAnimals = new List<PersonType>();
    }

    private void Start()
    {
        creamSplashPool = NewPool.PoolManager.GetPoolByName("creamSplash");
        // The borders sit at the screen's left and right edges at height 1.5; characters use their
        // triggers to stop shooting and to leave.
        leftBorder.transform.position = new Vector3(OBTAVEL.GetScreen.left, 1.5f, 0);
        rightBorder.transform.position = new Vector3(OBTAVEL.GetScreen.right, 1.5f, 0);
        midCharacterPool = PoolManager.instance.GetPoolByName("MiddleCharacters");
        frontCharacterPool = PoolManager.instance.GetPoolByName("FrontCharacters");
        stopCreating = false;
        charactersAtOneTime = 4;
        currentCharactersNumbers = 0;
        currentScore = 0;
        isLevelComplete = false;
        // Easy mode waits longer between spawns; see Update for the resulting range.
        if (GameProperties.interactibleMode == InteractibleMode.Easy)
        {
            timeBeforeNewCharacterCreated = 4;
        }
        else
        {
            timeBeforeNewCharacterCreated = 3;
        }
        // Makes the first spawn due immediately.
        nextCreateCall = Time.timeSinceLevelLoad;
        StartCoroutine(LevelTimer());
        UIManager.uim.RefreshScoreText(currentScore);
        narator.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk));
    }

    protected override void Update()
    {
        base.Update();
        if (!stopCreating && nextCreateCall <= Time.timeSinceLevelLoad)
        {
            // The next call is scheduled from the previous due time, not from now: with a base of
            // 4 (Easy) the gap is 3 to 6 s, and with 3 it is 2 to 5 s.
            nextCreateCall += UnityEngine.Random.Range(timeBeforeNewCharacterCreated - 1f, timeBeforeNewCharacterCreated + 2f);
            CreateCharacter();
        }
    }

    public GameObject CreateCreamSplash()
    {
        return creamSplashPool.GetPooledObject();
    }

    public void CreateCharacter()
    {
        // Two caps, both four: the skins currently claimed, and the character count that the
        // character classes decrement as characters leave.
        if (activeAnimals.Count >= charactersAtOneTime)
        {
            return;
        }
        if (currentCharactersNumbers < charactersAtOneTime)
        {
            switch (GetCharacterLine())
            {
                case Lines.Back:
                    {
                        CreateBackCharacter();
                        break;
                    }
                case Lines.Middle:
                    {
                        CreateMiddleCharacter();
                        break;
                    }
                case Lines.Front:
                    {
                        CreateFrontCharacter();
                        break;
                    }
            }
        }
    }

    public void CreateBackCharacter()
    {
        // With no free spawn nothing is created and the count is unchanged.
        if (availableSpawns.Count != 0)
        {
            GameObject spawn = availableSpawns[UnityEngine.Random.Range(0, availableSpawns.Count)];
            // Removing the spawn keeps it from being picked again until AddSpawn returns it.
            availableSpawns.Remove(spawn);
            spawn.transform.GetChild(0).gameObject.SetActive(true);
            currentCharactersNumbers++;
        }
    }

    public void CreateMiddleCharacter()
    {
        float shift = GetMiddleShift();
        // Depth and shrink grow with the vertical shift: a shift of 1 gives z = 10 and an x and y
        // scale of 0.3 - 0.06 = 0.24.
        float zPosition = (shift+1) * 5;
        float newScale = (shift + 1) * 0.03f;
        GameObject character = midCharacterPool.GetPooledObject();
        // SetActive runs OnEnable, which builds fresh properties before Initialize changes speed
        // or the shooting interval.
        character.SetActive(true);
        Vector3 position = Vector3.zero;
        // Half the time a walking character enters from a random side, one unit beyond that spawn;
        // otherwise it stands at the right spawn, parented to gameGround.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                position = leftMidSpawn.position + new Vector3(-1, 0, 0);
            }
            else
            {
                position = rightMidSpawn.position + new Vector3(1, 0, 0);
            }
            character.GetComponent<MiddleCharacter>().Initialize(true);
            character.transform.localScale = MiddleCharacter.defaultScale + new Vector3(-newScale, -newScale, 0);
        }
        else
        {
            position = rightMidSpawn.position;
            character.transform.SetParent(gameGround.transform);
            character.GetComponent<MiddleCharacter>().Initialize(false);
            character.transform.localScale = MiddleCharacter.defaultScale + new Vector3(-newScale, -newScale, 0);
        }
        character.transform.position = position + new Vector3(0, shift, zPosition);
        currentCharactersNumbers++;
    }

    public float GetMiddleShift()
    {
        return UnityEngine.Random.Range(middleBottom.position.y, leftMidSpawn.position.y);
    }

    public void CreateFrontCharacter()
    {
        // Spawning pauses until this front character calls SetStopCreating(false) in its
        // Deactivate.
        SetStopCreating(true);
        GameObject character = frontCharacterPool.GetPooledObject();
        // Gives ±0.3 of jitter on x; a z offset of -3 places the character in front of the other
        // lines.
        float shift = UnityEngine.Random.Range(-0.3f, 0.3f);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            character.transform.position = leftFrontSpawn.transform.position + new Vector3(shift, 0, -3);
        }
        else
        {
            character.transform.position = rightFrontSpawn.transform.position + new Vector3(shift, 0, -3);
        }
        character.SetActive(true);
        currentCharactersNumbers++;
    }

    /*
     * Here is where we get information about which area character should appear.
     * The array holds how often each line appears (in percanteges). 
     * After we return current line.
     */
    public Lines GetCharacterLine() 
    {
        // Next(1, 101) yields 1 to 100, and the strict comparisons give Back for 1–44, Middle for
        // 45–79 and Front for 80–100.
        System.Random rand = new System.Random();
        int result = rand.Next(1, 101); 
        if (result < persentagesOfCharactersAtLines[0])
        {
            return Lines.Back;
        }
        if (result < persentagesOfCharactersAtLines[0] + persentagesOfCharactersAtLines[1])
        {
            return Lines.Middle;
        }

        return Lines.Front;
    }

    public void AddSpawn(GameObject spawnToAdd)
    {
        availableSpawns.Add(spawnToAdd);
    }

    public void RemoveSpawn(GameObject spawnToRemove)
    {
        availableSpawns.Remove(spawnToRemove);
    }

    public IEnumerator LevelTimer()
    {
        // The timer drops by one each second after a 0.1 s start delay, so a levelDuration of 60
        // takes 60 decrements before LevelComplete.
        levelTimer = levelDuration;
        UIManager.uim.UpdateTimeText(levelTimer);
        yield return new WaitForSeconds(0.1f);
        while (levelTimer > 0)
        {
            levelTimer--;
            UIManager.uim.UpdateTimeText(levelTimer);
            yield return new WaitForSeconds(1);
        }
        LevelComplete();
    }

    public string GetRandomSkin()
    {
        PersonType skin = characterSkins[UnityEngine.Random.Range(0, characterSkins.Count)];
        // Rerolls until it finds a skin absent from activeAnimals, then claims it; characters
        // release it by removing it when they leave.
        while(activeAnimals.Contains(skin))
        {
            skin = characterSkins[UnityEngine.Random.Range(0, characterSkins.Count)];
        }
        activeAnimals.Add(skin);
        return characters[skin];
    }

    public void SetStopCreating(bool valueToSet) //It using in case if Player can to kill second character any time.
    {
        // Once the timer has reached zero, spawning stays stopped whatever value is passed.
        if (levelTimer <= 0)
        {
            stopCreating = true;
        }
        else
        {
            stopCreating = valueToSet;
        }

        // Resuming makes the next spawn due right away.
        if (!valueToSet)
        {
            nextCreateCall = Time.timeSinceLevelLoad;
        }
    }

    public void LevelComplete()
    {
        // isLevelComplete ends the characters' shooting loops; GoToNextScene is handed to the
        // narrator as the callback for the closing phrase.
        stopCreating = true;
        isLevelComplete = true;
        narator.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), GoToNextScene);
    }
}
