/*
 * Single on-screen text message with an optional auto-hide. When CheckUIAgent cannot provide the
 * prefab, Show still returns an agent flagged as empty, and Hide and the fluent setters then do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{

public abstract class ServiceMessage : AgentObject<ServiceMessage>
{
	protected const string prefab_path = "ServiceMessage";
	[SerializeField] protected Text message;

	private bool is_empty_prefab;

	public static ServiceMessage Show( string message, float duration = 0.0f )
	{
		if (CheckUIAgent( prefab_path, false )) {
			agent.gameObject.SetActive( true );
			agent.message.text = message;
			// Cancels any pending delayed hide, so an old timer cannot cut the new message short.
			agent.CancelInvoke();
			if (duration > 0.0f) {
				agent.HideDelay( duration );
			}
			return agent;
		}
		CheckAgent();
		agent.is_empty_prefab = true;
		return agent;
	}

	public static void Hide( float delay = 0.0f )
	{
		if (agent && !agent.is_empty_prefab) {
			if (delay > 0.0f) {
				agent.HideDelay( delay );
			}
			else {
				agent.HideMessage();
			}
		}
	}

	protected void HideDelay( float delay )
	{
		// Invoke finds the method by its name, so renaming HideMessage breaks delayed hides.
		Invoke( "HideMessage", delay );
	}

	public void HideMessage()
	{
		gameObject.SetActive( false );
	}

	public ServiceMessage SetPosition( TextAnchor anchor )
	{
		if (is_empty_prefab) {
			return this;
		}
		// TextAnchor runs row by row from upper left. Value mod 3 picks x as 0, 0.5 or 1, and
		// value div 3 picks y as 1, 0.5 or 0. MiddleRight (5) gives (1, 0.5).
		Vector2 anchor_vec = new Vector2( (int)anchor % 3 * 0.5f, 1.0f - (int)anchor / 3 * 0.5f );
		RectTransform rect = GetComponent<RectTransform>();
		rect.pivot = anchor_vec;
		rect.anchorMax = anchor_vec;
		rect.anchorMin = anchor_vec;
		return this;
	}

	public ServiceMessage SetAlligment( TextAnchor anchor )
	{
		if (!is_empty_prefab) {
			message.alignment = anchor;
		}
		return this;
	}

	public ServiceMessage SetMessage( string message )
	{
		if (!is_empty_prefab) {
			this.message.text = message;
		}
		return this;
	}

}
}
