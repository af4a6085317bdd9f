/*
 * Blinks the reload button between two sprites every 0.3 s while the static flag is set. Highlight
 * sets the flag and starts the loop. StopHighlight only clears the flag, so the loop ends after
 * its current step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReloadButtonHighlight : MonoBehaviour
{
    /// <summary>
    /// Static, so the flag is shared by every instance and keeps its value across scene loads.
    /// </summary>
    public static bool animationIsPlaying;

    public Sprite normalImage;
    public Sprite highlightImage;

    private Image image;
    private void Start()
    {
        image = GetComponent<Image>();
        // Start also runs the loop, which exits at once unless the flag is already set.
        StartCoroutine(Animation());
    }
    private IEnumerator Animation()
    {
        while (animationIsPlaying)
        {
            image.sprite = highlightImage;
            // Each Highlight call stops the running loop before it starts a new one, so one loop
            // blinks at a time.
            yield return new WaitForSeconds(animationIsPlaying ? 0.3f : 0);
            image.sprite = normalImage;
            yield return new WaitForSeconds(animationIsPlaying ? 0.3f : 0);
        }
    }
        
    public void Highlight()
    {
        animationIsPlaying = true;
        StopAllCoroutines();
        StartCoroutine(Animation());
    }

    public void StopHighlight()
    {
        animationIsPlaying = false;
    }
}
