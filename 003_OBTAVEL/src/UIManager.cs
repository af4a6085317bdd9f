/*
 * Collects the game's UI updates: score, timer, ammo, bonus panel, floating texts and the reload
 * hint. AltRefreshAmmoPanel reads PlayerBehaviour's cake count, hides one ammo icon and sets the
 * reload button's fill. When no cakes are left it either reloads at once in Click mode or starts
 * the button's blinking. AltReloadButton refills, stops the blinking, dims the button and shows
 * the icons again. Floating texts come from the "FloatingText" pool fetched in Start, so
 * PoolManager's Awake must run first.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager uim;

    public GameObject gamePanel;
    public GameObject pausePanel;
    public GameObject gameOverPanel;
    public GameObject ammoPanel;
    public GameObject altAmmoPanel;
    public GameObject bonusPanel;

    [Space(5)]
    public Text timerText;
    public Text scoreText;
    public Text LCScoreText;
    public Text LCUsedCakesText;
    public Text LCUsedBonusesText;
    public Text CurrentCakesNumberText;

    [Space(5)]
    public List<Sprite> bonusSprites;
    public List<Sprite> cakeSprites;

    public SpriteRenderer fingerSpriteRend;

    [Space(5)]
    public Image backBonusImage;
    public Image frontBonusImage;
    public Image reloadCakesButtonNormalCakeImage;
    public Image reloadCakesButtonGlossyCakeImage;
    public Image reloadCakesButtonBoundsImage;

    [Space(5)]
    public List<Transform> groundsTransforms;

    private ObjectPooler floatTextPool;

    void Awake ()
    {
        // Always overwrites the static, so the most recent Awake wins.
        uim = this;
    }

    /// <summary>
    /// Unity calls this after a scene loads; each panel is checked because any of them may be
    /// unassigned.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        if(gameOverPanel)
            gameOverPanel.SetActive(false);
        if (pausePanel)
            pausePanel.SetActive(false);

        if (gamePanel)
            gamePanel.SetActive(true);
    }

    void Start ()
    {
        floatTextPool = PoolManager.instance.GetPoolByName("FloatingText");
        gamePanel.SetActive(true);
    }

    public void UpdateTimeText(float time)
    {
        // Minutes are truncated, and seconds below 10 get a leading zero. For example, 125.7 gives
        // "2:05" and 600 gives "10:00".
        timerText.text = string.Empty + (int)(time / 60) + ":";

        if ((int)(time % 60) > 9)
        {
            timerText.text += (int)(time % 60);
        }
        else
        {
            timerText.text += "0" + (int)(time % 60);
        }
    }

    public void RefreshAmmoPanel()
    {
        // Icons sit at children 1..max, so after the count drops to n, icon n+1 is hidden. For
        // example, with 3 cakes left child 4 goes off. GetChild throws if that index does not
        // exist.
        ammoPanel.transform.GetChild(PlayerBehaviour.pb.cakesNumber + 1).gameObject.SetActive(false);
    }

    public void AltRefreshAmmoPanel()
    {
        CurrentCakesNumberText.text = string.Empty + PlayerBehaviour.pb.cakesNumber;
        // The float casts avoid integer division, which would give 0 for every partial count. For
        // example, 3 / 10 gives a fill of 0.3.
        reloadCakesButtonNormalCakeImage.fillAmount = (float)PlayerBehaviour.pb.cakesNumber / (float)PlayerBehaviour.pb.maxCakesNumber;

        // Restores full opacity, which AltReloadButton dimmed after a refill.
        reloadCakesButtonBoundsImage.color = Color.white;
        reloadCakesButtonNormalCakeImage.color = Color.white;
        RefreshAmmoPanel();

        if (PlayerBehaviour.pb.cakesNumber < 1)
        {
            // Click mode reloads automatically. In other modes the player must press the button,
            // which starts blinking through Highlight on the first child of altAmmoPanel's first
            // child.
            if (GameProperties.interactibleMode == InteractibleMode.Easy)
            {
                AltReloadButton();
            }
            else
            {
                altAmmoPanel.transform.GetChild(0).GetChild(0).SendMessage("Highlight");
            }
        }
    }

    public void RefreshScoreText(int newScore)
    {
        scoreText.text = string.Empty + newScore;
        // The score text pulses to 1.3× over 0.2 s and back over 0.2 s; quick successive calls
        // start overlapping tweens.
        scoreText.transform.DOScale(1.3f * Vector3.one, 0.2f).OnComplete(() =>
         {
             scoreText.transform.DOScale(Vector3.one, 0.2f);
         });
    }

    public void ActivateBonusPanel(Bonuses.BonusType bonusType)
    {
        frontBonusImage.fillAmount = 1;
        // The bonus sprite is picked by the enum's ordinal, so bonusSprites must follow the order
        // of BonusType.
        frontBonusImage.sprite = bonusSprites[(int)bonusType];
        backBonusImage.sprite = bonusSprites[(int)bonusType];
        bonusPanel.SetActive(true);
    }

    public void RefreshBonusPanel(float valueToSet)
    {
        frontBonusImage.fillAmount = valueToSet;
    }

    public void DisactivateBonusPanel()
    {
        // The panel stays visible while any of these three bonuses is still active.
        if (PlayerBehaviour.pb.doubleBonus || PlayerBehaviour.pb.helmetBonus || PlayerBehaviour.pb.infinitBonus)
            return;
        bonusPanel.SetActive(false);
    }

    public void ShowReloadHelp()
    {
        // The alpha is reset on every call because the previous DOFade left it at zero.
        fingerSpriteRend.color = Color.white;
        fingerSpriteRend.gameObject.SetActive(true);
        // The scale tween and the fade run in parallel over 2 s; the finger object is hidden when
        // the scale tween ends.
        fingerSpriteRend.transform.DOScale(0.8f, 2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            fingerSpriteRend.gameObject.SetActive(false);
        });
        fingerSpriteRend.DOFade(0, 2f);
    }

    public void CreateFloatingText(string text, Vector3 worldPositionOfText, CharacterProperties.CharacterType characterType)
    {
        GameObject go = floatTextPool.GetPooledObject();
        go.SetActive(true);
        // The world point is converted to screen pixels and used as the position, which fits only
        // a screen-space overlay canvas.
        go.transform.position = Camera.main.WorldToScreenPoint(worldPositionOfText);
        go.GetComponent<FloatingText>().Initialize(text, characterType);
    }

    public void CreateFloatingText(string text, Vector3 worldPositionOfText = default, bool slow = false)
    {
        GameObject go = floatTextPool.GetPooledObject();
        go.SetActive(true);
        go.transform.position = Camera.main.WorldToScreenPoint(worldPositionOfText);
        go.GetComponent<FloatingText>().Initialize(text, slow);
    }

    public void ReloadButton()
    {
        // Shows icons 1..cakesNumber, the same indexing that RefreshAmmoPanel uses when hiding
        // them.
        for (int i = 1; i <= PlayerBehaviour.pb.cakesNumber; i++)
        {
            ammoPanel.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void AltReloadButton()
    {
        // Stops the blinking first. RefillCakes must run before the text and ReloadButton, because
        // both read the refilled cakesNumber.
        altAmmoPanel.transform.GetChild(0).GetChild(0).SendMessage("StopHighlight");

        PlayerBehaviour.pb.RefillCakes();
        CurrentCakesNumberText.text = PlayerBehaviour.pb.cakesNumber + string.Empty;
        reloadCakesButtonNormalCakeImage.fillAmount = 1;
        // Dims the button and the cake image to about half opacity (125/255) while the supply is
        // full. AltRefreshAmmoPanel restores full opacity on the next refresh.
        reloadCakesButtonBoundsImage.color = new Color32(255, 255, 255, 125);
        reloadCakesButtonNormalCakeImage.color = new Color32(255, 255, 255, 125);
        ReloadButton();
    }
}
