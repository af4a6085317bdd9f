/*
 * Shows a bonus countdown on screen. Both images get the same sprite, taken from UIManager's
 * bonusSprites table by bonus type number. The front image's fill starts at 1 and is lowered by
 * later refresh calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusPanel : MonoBehaviour
{
    public Image backBonusImage;
    public Image frontBonusImage;

    public void InitializeBonusPanel(Bonuses.BonusType bonusType)
    {
        frontBonusImage.fillAmount = 1;
        frontBonusImage.sprite = UIManager.uim.bonusSprites[(int)bonusType];
        backBonusImage.sprite = UIManager.uim.bonusSprites[(int)bonusType];
        gameObject.SetActive(true);
    }

    public void RefreshBonusPanel(float valueToSet)
    {
        frontBonusImage.fillAmount = valueToSet;
    }

    public void DisactivateBonusPanel()
    {
        gameObject.SetActive(false);
    }
}
