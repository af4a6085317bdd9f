/*
 * Keeps a static list of ILoadable resources, one per identifier, that transitions load before
 * they finish. LoadResourcesAction steps each unfinished loadable's enumerator by hand, using a
 * stack to descend into nested IEnumerators. While it runs, it reports smoothed progress through
 * ChangeLoadProgress and shows byte progress in a ServiceMessage. The list is cleared when loading
 * ends, or when IsResourcesAreWaiting finds every entry done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.SceneManagement
{
	public partial class SceneLoaderBase
	{
		static List<ILoadable> loaddable_list = new List<ILoadable>();
		//----------------------------------------------------------------------------//

		#region SceneResources

		public static void AddLoadable(ILoadable loadable)
		{
			// An entry whose identifier is already listed is ignored, and the first one is kept.
			for (int i = 0; i < loaddable_list.Count; i++) {
				if (loaddable_list[i].identifier == loadable.identifier)
					return;
			}
			loaddable_list.Add(loadable);
		}

		public static void RemoveLoadable(ILoadable loadable)
		{
			// A loadable that is already done is not removed here; it goes when the list is
			// cleared.
			if( loadable == null || loadable.isDone )
				return;
			RemoveLoadable(loadable.identifier);
		}

		public static void RemoveLoadable(string identifier)
		{
			if( string.IsNullOrEmpty(identifier) )
				return;
			for (int i = 0; i < loaddable_list.Count; i++) {
				if(identifier == loaddable_list[i].identifier) {
					loaddable_list[i].Dispose();
					// During a transition the entry is disposed but left in place, so the list's
					// length does not change while LoadResourcesAction may be walking it by index.
					if (!IsLoadingLevel())
						loaddable_list.RemoveAt(i);
					break;
				}
			}
		}

		public static T FindLoadable<T>() where T : ILoadable
		{
			for (int i = 0; i < loaddable_list.Count; i++) {
				if (loaddable_list[i] is T)
					return (T)loaddable_list[i];
			}

			return default(T);
		}

		public static bool IsResourcesAreWaiting()
		{
			for (int i = 0; i < loaddable_list.Count; i++) {
				if (!loaddable_list[i].isDone)
					return true;
			}
			// Reaching this point means every entry is done, so the list is emptied as a side
			// effect.
			if (loaddable_list.Count > 0)
				loaddable_list.Clear();
			return false;
		}

		public static IEnumerator LoadResourcesAction()
		{
			if (IsResourcesAreWaiting()) {
				string loading_message = null;
				ServiceMessage service_mes = null;
				float load_percent = 0f;
				for(int i=0; i<loaddable_list.Count; i++) {
					var temp_loadable = loaddable_list[i];
					if (!temp_loadable.isDone ) {
						// Overall progress gives each loadable an equal share. With 4 loadables,
						// at index 2 and progress 0.5, the target is 0.5 + 0.5 / 4 = 0.625;
						// MoveTowards then moves the bar at most Time.deltaTime per step.
						float done_percent = i * (1.0f / loaddable_list.Count);
						// An IEnumerator yielded by a step is pushed and run to its end before its
						// parent resumes. Any other instruction is yielded to the outer coroutine
						// runner.
						var instructions = new Stack<IEnumerator>(5);
						instructions.Push(temp_loadable.GetEnumerator());

						while (instructions.Count > 0) {
							var enumerator = instructions.Peek();

							bool has_next_step;
							try {
								has_next_step = enumerator.MoveNext();
							}
							catch (Exception ex) {
								Utils.LogException(ex, "SceneResourcesLoader");
								has_next_step = false;
							}

							if (has_next_step) {
								float loadedPerc = done_percent + temp_loadable.progress / loaddable_list.Count;
								load_percent = Mathf.MoveTowards(load_percent, loadedPerc, Time.deltaTime);
								ChangeLoadProgress(load_percent);
								var instruction = enumerator.Current;
								var newInstruction = instruction as IEnumerator;
								if (instruction != null && newInstruction != null) {
									instructions.Push(newInstruction);
								}
								else {
									yield return instruction;

									string byte_text = temp_loadable.GetProgressBytesString();
									if (!string.IsNullOrEmpty(byte_text)) {
										// The message is created once, when byte text first
										// appears, and is hidden when that text turns empty.
										if (!service_mes)
											service_mes = CreateUpdateMessage(out loading_message);
										service_mes.SetMessage(byte_text + " " + loading_message);
									}
									else if (service_mes) {
										service_mes = null;
										ServiceMessage.Hide();
									}
								}
							}
							else {
								instructions.Pop();
							}
						}
						yield return null;
					}
				}
				if (service_mes)
					ServiceMessage.Hide();
				loaddable_list.Clear();
			}
		}

		static ServiceMessage CreateUpdateMessage(out string message)
		{
			// The text is Russian only for the Russian language and English otherwise.
			if (Languages.GetLanguage() == Languages.Language.Russian)
				message = " Пожалуйста, подождите, скачивается обновление.";
			else
				message = " Please wait, the update is downloading.";

			ServiceMessage service_mes = ServiceMessage.Show(message, 0);
			service_mes.SetPosition(UnityEngine.TextAnchor.LowerCenter);
			service_mes.SetAlligment(TextAnchor.UpperRight);
			return service_mes;
		}

		#endregion
	}
}
