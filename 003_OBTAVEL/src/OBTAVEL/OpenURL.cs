namespace OBTAVEL 
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	/// <summary>
	/// Добавьте к объекту Button для открытия ссылки на сайт по указанному URL
	/// </summary>
	[AddComponentMenu("UI/OBTAVEL/Open URL Button")]
	public class OpenURL : MonoBehaviour, IPointerClickHandler {

		public string URL = "http://www.publisher.example/";

		//------------------------------------------------------------------
		public void OnPointerClick(PointerEventData eventData = null) {
			     Application.OpenURL(URL);
		}
	}
}
