// Stand-in for UnityEngine.Audio: the mixer group asset (a placeholder that carries a name).
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
