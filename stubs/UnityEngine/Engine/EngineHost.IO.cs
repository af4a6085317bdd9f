// Stand-in for the Unity engine's player loop: the reset of the audio state (helper hook of EngineHost.Reset).
namespace UnityEngine
{
	public static partial class EngineHost
	{
		static partial void ResetIO() => AudioListener.ResetAudio();
	}
}
