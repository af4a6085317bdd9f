/*
 * Draws the star row of the rate dialog and reports the player's choice. Pressing a star raises a
 * static event with the star's positive flag and its x position. Every enabled star listens and
 * lights up if it lies at or to the left of the pressed one, while RateMeModule takes the flag.
 * Enabling a star resets it to dimmed, and disabling it removes its subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace RateMePlugin
{
	/// <summary>
	/// Star script. Using for select grade in rate dialog.
	/// Contains script for show right star images.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class StarScript : MonoBehaviour, IPointerDownHandler 
	{
		public delegate void Callback(bool positive, float x);

		/// <summary>
		/// Star clicked.
		/// </summary>
		public static event Callback OnStarClicked;

		#region Public Fields

		/// <summary>
		/// Is star positive or not.
		/// </summary>
		public bool positive = false;

		#endregion

		#region Private Fields

		// Sprites.
		private Image img;

		#endregion

		#region MonoBehaviour

		/// <summary>
		/// Init fields.
		/// </summary>
		public void Awake()
		{
			img = GetComponent<Image>();
		}

		/// <summary>
		/// Stop listening to star clicks.
		/// </summary>
		public void OnDisable()
		{
			OnStarClicked -= CheckIfActive;
		}

		/// <summary>
		/// Deactivate the star and listen to star clicks.
		/// </summary>
		public void OnEnable()
		{
			SetActive(false);
			OnStarClicked += CheckIfActive;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Executes when see how many stars are colored and sets the star isActive = true.
		/// </summary>
		/// <param name="positive">If set to <c>true</c> check positive.</param>
		/// <param name="x">Position by X axis.</param>
		private void CheckIfActive(bool positive, float x)
		{
			// With stars at x 1, 2, 3, 4 and 5 and the third one pressed, the stars at 1 to 3 turn
			// opaque and those at 4 and 5 are dimmed. This relies on the stars being laid out left
			// to right in world x.
			SetActive(x >= transform.position.x);
		}

		/// <summary>
		/// Sets star images.
		/// </summary>
		private void SetActive (bool active)
		{
			Color c = img.color;
			// Full alpha marks a lit star; the other value keeps an unlit star visible but dimmed.
			c.a = active ? 1.0f : 0.39215687f;
			img.color = c;
		}

		/// <summary>
		/// Star button clicked.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			if(OnStarClicked != null) OnStarClicked(positive, transform.position.x);
		}

		#endregion
	}
}
