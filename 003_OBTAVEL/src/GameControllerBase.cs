/*
 * Base scene controller. On Awake it registers itself as Instance, copies the interaction mode
 * from GameProperties and starts random music. It also handles the Escape key and advancing to the
 * next scene.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.Events;
using OBTAVEL;
using MyLibrary;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameControllerBase : MonoBehaviour
{
    public GameState gameState;

    public InteractibleMode interactibleMode;

    public bool skipPhrasesByTap = true;

    public Scenes nextScene;
    public bool isConserved;
    public bool isWindSoundActive;

    public static GameControllerBase Instance;

    protected virtual void Awake()
    {
        Instance = this;
        interactibleMode = GameProperties.interactibleMode;
        MyLibrary.Utils.PlayRandomMusic();
        // The wind sound is started only for scenes that enable isWindSoundActive.
        if (isWindSoundActive) AudioController.PlaySound("wind", StreamGroup.FX, 0.6f, true);
    }

    protected virtual void Update()
    {
        // Escape, which is also the Android back button, always leads to the main menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneLoader.SwitchToScene(Scenes.MainMenu);
        }
    }

    protected void GoToNextScene()
    {
        // Progress is saved through MapController only for scenes marked isConserved, and before
        // the scene switch.
        if (isConserved) MapController.SaveCurrentLevel();
        SceneLoader.SwitchToScene(nextScene);
    }
}
