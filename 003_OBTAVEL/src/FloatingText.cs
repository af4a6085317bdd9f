/*
 * Shows a short text on the game panel that rises, drifts with ObjectsMover.movingSpeed and fades,
 * then hides itself after 2 seconds. Both Initialize overloads set the text, full alpha, scale and
 * rise speed. One scales by character type; the other uses scale 2 and can halve the rise.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FloatingText : MonoBehaviour
{
    Text textComponent;
    float yMovingSpeed = 60;
    int textFontSize = 35;
    float disappearingSpeed = 1;

    public void Initialize(string text, CharacterProperties.CharacterType characterType)
    {
        textComponent = GetComponent<Text>();
        textComponent.fontSize = textFontSize;
        textComponent.text = text;
        // FixedUpdate lowers alpha, so each initialization puts it back to 1.
        textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 1);
        var scale = 1f;

        switch (characterType)
        {
            case CharacterProperties.CharacterType.Back:
                scale = 1;
                break;
            case CharacterProperties.CharacterType.Mid:
                scale = 1.2f;
                break;
            case CharacterProperties.CharacterType.Front:
                scale = 3;
                break;
        }

        transform.localScale = new Vector3(scale, scale, scale);
        // Reset here because the other overload may have halved it.
        yMovingSpeed = 60;

        transform.SetParent(UIManager.uim.gamePanel.GetComponent<Transform>());

        DOVirtual.DelayedCall(2f, () => Deacivate());
    }

    public void Initialize(string text, bool slow = false)
    {
        textComponent = GetComponent<Text>();
        textComponent.fontSize = textFontSize;
        textComponent.text = text;
        textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 1);
        var scale = 2;
        transform.localScale = new Vector3(scale, scale, scale);

        yMovingSpeed = 60;
        if(slow)
        yMovingSpeed /= 2;

        transform.SetParent(UIManager.uim.gamePanel.GetComponent<Transform>());

        DOVirtual.DelayedCall(2f, () => Deacivate());
    }


    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime equals the fixed step. The text rises 60 units per
        // second, or 30 when slow.
        textComponent.rectTransform.anchoredPosition += new Vector2(ObjectsMover.movingSpeed * 40 * Time.deltaTime, yMovingSpeed * Time.fixedDeltaTime);
        // The byte cast truncates. With a 0.02 s step, 255 × 0.02 = 5.1 becomes 5 per step, so
        // fading takes 51 steps, about 1.02 s.
        textComponent.color -= new Color32(0, 0, 0, (byte)(255 * disappearingSpeed * Time.fixedDeltaTime));
    }

    void Deacivate()
    {
        gameObject.SetActive(false);
    }
}
