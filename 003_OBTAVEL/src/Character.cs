/*
 * Base for characters hit by cakes. ReduseLifes subtracts from properties.lifes and flashes the
 * life bar when showLifeBar is on. At zero lives it lowers GameManager's character count and calls
 * the virtual Deactivate, which is empty here for subclasses to fill.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Character : MonoBehaviour
{
    public PersonType personType;

    public Slider lifeBar;
    public Image lifeBarBackground;
    public Image lifeBarFillArea;
    public Image lifeBarBorder;

    [HideInInspector]
    public SkeletonAnimation characterAnimationController;
    public GameObject snowParticles;

    public CharacterProperties properties;
    public bool deactivated, isShooting, wasHitedByFirstDouble, showLifeBar;
    public int currentCakeLevel;
    public ObjectPooler cakesPool;

    public int hitsInRow = 1;

    public void ShowLifeBar()
    {
        if (showLifeBar)
        {
            lifeBarBackground.DOFade(1, 1).OnComplete(() => lifeBarBackground.DOFade(0, 1));
            lifeBarFillArea.DOFade(1, 1).OnComplete(() => lifeBarFillArea.DOFade(0, 1));
            lifeBarBorder.DOFade(1, 1).OnComplete(() => lifeBarBorder.DOFade(0, 1));
        }
    }

    public void ReduseLifes(int lifesToReduse = 1)
    {
        properties.lifes -= lifesToReduse;
        ShowLifeBar();
        lifeBar.value -= lifesToReduse;

        // The flag toggles on each hit during doubleBonus. A character at zero lives is
        // deactivated only on odd hits: hit one sets it true, hit two sets it false.
        if (PlayerBehaviour.pb.doubleBonus)
            wasHitedByFirstDouble = !wasHitedByFirstDouble;

        // The count drops only while deactivated is false; this class never sets that flag itself.
        if (properties.lifes <= 0 && !PlayerBehaviour.pb.doubleBonus && !deactivated)
        {
            GameManager.gm.currentCharactersNumbers --;
            Deactivate(true);
        }
        else if (properties.lifes <= 0 && PlayerBehaviour.pb.doubleBonus && wasHitedByFirstDouble && !deactivated)
        {
            GameManager.gm.currentCharactersNumbers--;
            Deactivate(true);
        }
    }
    
    public virtual void Deactivate(bool wasKilled)
    {

    }

    public void ApplyJollyRojer()
    {
        // Jolly Roger takes 10 lives in one call.
        ReduseLifes(10);
    }
}
