/*
 * Drives one thrown cake. An Initialize overload reads lives, speed and scale from CakeProperties.
 * LaunchCake, or PutCakeOnHead for big cakes, starts DOTween moves for x, y and scale, plus a
 * delayed cream splash. RemoveCake kills those tweens and deactivates the object, which OnEnable
 * resets when it is enabled again. Removal comes from the end of the scale tween, from the
 * emergency timer, or from ReduseLifes reaching zero. Big cakes report their removal to a parent
 * object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Random = UnityEngine.Random;

public class Cake : MonoBehaviour
{
    public SkeletonAnimation cakeSkeletonAnimation;
    public GameObject lifeBarCanvas;
    public Slider lifeBar;
    public Image lifeBarBackground;
    public Image lifeBarFillArea;
    public Image lifeBarBorder;
    
    [Space(5)]
    public float speed;
    public int lifes;
    private Tween xMove;
    private Tween yMove;
    private Tween scaleMove;
    private Tween cakeOnScreenAnimation;
    private Tween emergencyDeactivate;
    private float emergencyDelay = 2.5f;

    private GameObject parent;
    /// <summary>
    /// Set on the first hit taken while doubleBonus is on; nothing in this class clears it.
    /// </summary>
    private bool wasHitedByFirstDouble;
    private bool isBigCake;
    private bool isDeactivated;
    private bool isBossCake;

    private void OnEnable()
    {
        // Runs again after RemoveCake's SetActive(false), so the flags and the hidden life bar
        // start fresh.
        isDeactivated = false;
        isBossCake = false;
        lifeBarCanvas.SetActive(false);
    }

    public void Initialize(int cakeLevel, bool isShootingBackCharacter)
    {
        CakeProperties cProp = new CakeProperties(CakeProperties.CakeType.Normal, cakeLevel);
        lifes = cProp.lifes;
        speed = cProp.speed;
        transform.localScale = cProp.localScale;

        lifeBar.maxValue = lifes;
        lifeBar.value = lifes;

        LaunchCake(isShootingBackCharacter);

        // A backup removal 0.1 s after the speed-second flight. RemoveCake kills it if removal
        // happens first.
        emergencyDeactivate = DOVirtual.DelayedCall(cProp.speed + 0.1f, () => RemoveCake());
    }

    public void Initialize(int cakeLevel, bool isShootingBackCharacter, string skin, int maxLifesValue = 0)
    {
        CakeProperties cProp = new CakeProperties(CakeProperties.CakeType.Normal, cakeLevel);
        lifes = cProp.lifes;
        speed = cProp.speed;
        transform.localScale = cProp.localScale;

        lifeBar.maxValue = lifes;
        lifeBar.value = lifes;

        // A nonzero value changes only the bar's maximum. For example, 3 lives against a maximum
        // of 6 starts the bar half full.
        if (maxLifesValue != 0)
            lifeBar.maxValue = maxLifesValue;

        cakeSkeletonAnimation.skeleton.SetSkin(skin);

        LaunchCake(isShootingBackCharacter);

        emergencyDeactivate = DOVirtual.DelayedCall(cProp.speed + 0.1f, () => RemoveCake());
    }

    public void InitializeByFront(int cakeLevel, GameObject parentObject)
    {
        isBigCake = true;
        CakeProperties cProp = new CakeProperties(CakeProperties.CakeType.Big, cakeLevel);
        lifes = cProp.lifes;
        speed = cProp.speed;

        lifeBar.maxValue = lifes;
        lifeBar.value = lifes;
        // Big cakes are drawn 1.6 times the Big properties' scale and do not launch here.
        transform.localScale = cProp.localScale * 1.6f;
        parent = parentObject;
    }

    public void LaunchCake(bool isShootingBackCharacter)
    {
        // Over the whole flight x moves linearly to half its start value.
        xMove = transform.DOMoveX(transform.position.x * 0.5f, speed).SetEase(Ease.Linear);
        // The second target is read from the position at the end of the first move. From y = 2, a
        // normal throw goes to 2, then 1. A shooting-back throw goes to 3, then 2.5.
        yMove = transform.DOMoveY(isShootingBackCharacter ? transform.position.y + 1f : transform.position.y * 0.5f + 1f, 0.25f * speed).OnComplete(() => 
           {
               yMove = transform.DOMoveY(isShootingBackCharacter ? transform.position.y * 0.5f + 1 : transform.position.y * 0.5f, 0.75f * speed).SetEase(Ease.InQuad);
           });

        // The splash appears at 90% of the flight, half a unit below the cake, with z set to 0.
        cakeOnScreenAnimation = DOVirtual.DelayedCall(speed * 0.9f, () => 
         {
             GameObject creamSplash = GameManager.gm.CreateCreamSplash(); 
             var pos = transform.position;
             pos.z = 0;
             creamSplash.transform.position = pos + new Vector3(0, -0.5f, 0);
             creamSplash.SetActive(true);
         });


        // The scale tween's end is the normal removal point.
        scaleMove = transform.DOScale(CakeProperties.GetFinalScale(), speed).OnComplete(() => RemoveCake());
    }

    public void PutCakeOnHead(GameObject target)
    {
        // The first child is shown for the head throw and hidden again for big cakes in
        // RemoveCake.
        transform.GetChild(0).gameObject.SetActive(true);

        // Rises to 1 above the target's y in the first quarter of the flight, then lands on it.
        xMove = transform.DOMoveX(target.transform.position.x, speed).SetEase(Ease.Linear);
        yMove = transform.DOMoveY(target.transform.position.y + 1f, 0.25f * speed).OnComplete(() =>
        {
            yMove = transform.DOMoveY(target.transform.position.y, 0.75f * speed).SetEase(Ease.InQuad);
        });

        cakeOnScreenAnimation = DOVirtual.DelayedCall(speed * 0.9f, () => { GameObject creamSplash = GameManager.gm.CreateCreamSplash(); var pos = transform.position; pos.z = 0; creamSplash.transform.position = pos + new Vector3(0, -0.5f, 0); creamSplash.SetActive(true); });
        scaleMove = transform.DOScale(CakeProperties.GetFinalScale(), speed).OnComplete(() => RemoveCake());
    }

    private void KillTween(Tween t)
    {
        // Kill(false) stops the tween without completing it, so its OnComplete, such as
        // RemoveCake, doesn't run.
        if (t != null && t.IsActive())
            t.Kill(false);
    }

    public void RemoveCake()
    {
        isDeactivated = true;

        KillTween(xMove);
        KillTween(yMove);
        KillTween(scaleMove);
        KillTween(cakeOnScreenAnimation);
        KillTween(emergencyDeactivate);

        if(isBigCake)
        {
            // SendMessage calls OnCakeDestroyed on the parent's components. The parent is set only
            // in InitializeByFront.
            parent.SendMessage("OnCakeDestroyed");
            transform.GetChild(0).gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    public void ReduseLifes(int lifesToReduse)
    {
        lifes -= lifesToReduse;
        ShowLifeBar();
        lifeBar.value -= lifesToReduse;

        if (PlayerBehaviour.pb.doubleBonus && !wasHitedByFirstDouble)
            wasHitedByFirstDouble = !wasHitedByFirstDouble;

        // During doubleBonus the first-hit flag is also needed, and the line above has already set
        // it on this call.
        if (lifes <= 0 && !PlayerBehaviour.pb.doubleBonus)
            RemoveCake();
        else if (lifes <= 0 && PlayerBehaviour.pb.doubleBonus && wasHitedByFirstDouble)
            RemoveCake();
    }

    void ShowLifeBar()
    {
        lifeBarCanvas.SetActive(true);
        // Each bar part fades in over 1 s, then out over the next second.
        lifeBarBackground.DOFade(1, 1).OnComplete(() => lifeBarBackground.DOFade(0, 1));
        lifeBarFillArea.DOFade(1, 1).OnComplete(() => lifeBarFillArea.DOFade(0, 1));
        lifeBarBorder.DOFade(1, 1).OnComplete(() => lifeBarBorder.DOFade(0, 1));
    }
}
