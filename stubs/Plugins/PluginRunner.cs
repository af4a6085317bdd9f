// Stand-in helper for the SDK stand-ins: a hidden object that runs their delayed callbacks as coroutines.
using System.Collections;
using UnityEngine;

internal sealed class PluginRunner : MonoBehaviour
{
	static PluginRunner s_Runner;

	internal static PluginRunner Instance
	{
		get
		{
			if (s_Runner == null)
			{
				var go = new GameObject("[SDK stand-ins]");
				DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<PluginRunner>();
			}
			return s_Runner;
		}
	}

	internal static void Later(float realSeconds, System.Action action) => Instance.StartCoroutine(Wait(realSeconds, action));

	static IEnumerator Wait(float realSeconds, System.Action action)
	{
		if (realSeconds > 0f) yield return new WaitForSecondsRealtime(realSeconds);
		else yield return null;
		action();
	}
}
