namespace OBTAVEL 
{
	using UnityEngine;

	/// <summary>
	/// Кнопка позволяет поставить/снять с паузы
	/// </summary>
	[AddComponentMenu("UI/OBTAVEL/Pause Toggle Button")]
	public class PauseToggleButton : ButtonClickHandler {
		
		//------------------------------------------------------------------
		protected override void OnButtonClick() {
			PauseManager.TogglePause();
		}
	}
}
