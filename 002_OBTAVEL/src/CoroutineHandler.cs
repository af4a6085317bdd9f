/*
 * Runs coroutines for code that has no MonoBehaviour of its own, on a component of the
 * ServiceContainer, so they survive scene loads.
 */
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
	public static class CoroutineHandler
	{
		[AddComponentMenu("")]
		sealed class Runner : MonoBehaviour { }

		static Runner runner;

		public static Coroutine Start(IEnumerator routine)
		{
			if (!runner)
				runner = ServiceContainer.AddComponent<Runner>();
			return runner.StartCoroutine(routine);
		}

		public static void Stop(Coroutine routine)
		{
			if (routine != null && runner)
				runner.StopCoroutine(routine);
		}
	}
}
