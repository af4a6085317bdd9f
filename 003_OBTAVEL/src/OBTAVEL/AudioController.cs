/*
 * Thin wrappers over the base audio controller that take the StreamGroup enum; PlayVoice is
 * PlaySound in the VOICE group, and group lookups and releases pass the enum as its int.
 */
using OBTAVEL.Audio;

namespace OBTAVEL
{
	public class AudioController : AudioControllerBase
	{
		public static PlayingSound PlaySound(string name, StreamGroup group = StreamGroup.FX, float volume = 1f, bool loop = false)
		{
			return Play(name).Group(group).Volume(volume).Loop(loop).Start();
		}

		public static PlayingSound PlayVoice(string name, float volume = 1f, bool loop = false)
		{
			return PlaySound(name, StreamGroup.VOICE, volume, loop);
		}

		public static AudioStream GetGroup(StreamGroup group)
		{
			return GetGroup((int)group);
		}

		public static void Release(StreamGroup group)
		{
			Release((int)group);
		}
	}
}
