namespace OBTAVEL {
	using UnityEngine;

	/// <summary>
	/// Кнопка позволяет отправить команду на паузу или убрать из паузы
	/// </summary>
	[AddComponentMenu("UI/OBTAVEL/Pause Button")]
	public class PauseButton : ButtonClickHandler {

		/// <summary>
		/// Отправить в паузу (ели false то снять с паузы)
		/// </summary>
		public bool pause = false;

		//------------------------------------------------------------------
		protected override void OnButtonClick() {
			PauseManager.SetPause(pause);
		}
	}
}
