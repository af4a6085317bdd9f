/*
 * Pulses a glow sprite behind a hidden object until that object is clicked, then turns the glow
 * off.
 */
using System.Collections;
using UnityEngine;
public class BrushwoodLight : MonoBehaviour
{
	
	public SpriteRenderer renderer;
	public HiddenObject hiddenObject;
	public float startDelay = 3f;

	private bool active = true;
	
	private readonly Coroutine lightAction;

	private void Awake()
	{
		hiddenObject.OnMouseBDown += HiddenObject_OnMouseBDown;
	}

	/// <summary>
	/// Places the glow on the object's sorting layer one order below it, with alpha from
	/// PingPong(Time.time, 1) rising 0 to 1 over a second and falling back. A click before
	/// startDelay ends skips the loop entirely.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(startDelay);
		var mainRenderer = hiddenObject.GetSpriteRenderer();
		renderer.sortingLayerID = mainRenderer.sortingLayerID;
		renderer.sortingOrder = mainRenderer.sortingOrder - 1;
		while (active)
		{
			var curr = renderer.color;
			renderer.color = new Color(curr.r, curr.g, curr.b, Mathf.PingPong(Time.time, 1));
			yield return null;
		}
		renderer.enabled = false;
	}

	private void HiddenObject_OnMouseBDown(HiddenObject obj)
	{
		active = false;
	}
}
