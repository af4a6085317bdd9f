/*
 * Adds chainable set methods to AudioHandler, each forwarding to the handler's own method of the
 * same meaning and returning its result. This lets settings be chained, as in
 * handler.SetGroup(StreamGroup.VOICE).SetVolume(0.5f). Several of them supply default arguments,
 * which matter when they are called with no value.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

using OBTAVEL.Audio;

#pragma warning disable 618

namespace OBTAVEL 
{
	/// <summary>
	/// Audio handler extensions. 
	/// Since all set methods take AudioHandler as the first parameter, 
	/// you can use extensions to call them and while do not 
	/// lose usability of the audio handler class and method coupling.
	/// </summary>
	public static class AudioHandlerExtensions
	{
        /// <summary>
        /// Extension getter for AudioHandler. Set the exact group with StreamGroup instance.
        /// </summary>
        /// <returns>The group</returns>
        /// <param name="handler"> AudioHandler parameter.</param>
        /// <param name="group">Stream.</param> 
        public static AudioHandler SetGroup(this AudioHandler handler, StreamGroup group = StreamGroup.FX)
        {           
            // The enum is cast to int and passed to the handler's int overload; in C# an instance
            // method wins over this extension, and an int variable can't bind to StreamGroup, so
            // the call doesn't recurse.
            return handler.Group((int)group);
        }

        /// <summary>
        /// Extension getter for AudioHandler. Set the exact group with StreamGroup instance.
        /// </summary>
        /// <returns>The group</returns>
        /// <param name="handler"></param>
        /// <param name="group"></param>
        public static AudioHandler Group(this AudioHandler handler, StreamGroup group = StreamGroup.FX)
        {           
            // Same as SetGroup, but under the handler's own method name, so a call with a
            // StreamGroup looks like a call with an int; with no argument both use FX.
            return handler.Group((int)group);
        }

		/// <summary>
		/// Extension getter for AudioHandler. Set the specific volume of sound.
		/// </summary>
		/// <param name="handler"> AudioHandler parameter.</param>
		/// <param name="volume">Global volume value.</param>
		public static AudioHandler SetVolume(this AudioHandler handler, float volume = 1f) 
		{			
			// Called with no argument it forwards 1.
			return handler.Volume(volume);
		}

		/// <summary>
		/// Extension getter for AudioHandler. Makes the current sound plays in a loop.
		/// </summary>
		/// <returns>True if loop enabled, false otherwise.</returns>
		/// <param name="handler"> AudioHandler parameter.</param>        
        /// <param name="loop">If set to <c>true</c> loop.</param>
        public static AudioHandler SetLoop(this AudioHandler handler, bool loop = true)
        {
			// The default is true, as in the handler's Loop, so SetLoop() with no argument turns looping on.
			return handler.Loop(loop);
		}

        /// <summary>
        /// Extension getter for AudioHandler. Sets the specific pitch of a sound.
        /// </summary>
        /// <param name="handler">AudioHandler parameter.</param>
        /// <returns>Global pitch value.</returns>
		/// <param name="pitch">Volue for setting pitch.</param>
        public static AudioHandler SetPitch(this AudioHandler handler, float pitch = 1f)
        {
            // Called with no argument it forwards 1.
            return handler.Pitch(pitch);
        }

        /// <summary>
        /// Extension getter for AudioHandler.
        /// It allows the sound to ignore time scale changing made to the game. 
        /// Please note that this muffles the sound while time scale is reduced to less than 1 (e.g. when the game is paused and time scale is 0).
        /// </summary>
        /// <param name="handler">AudioHandler parameter..</param>
        /// <param name="ignore_pause">Global ignore_pause value.</param>
        /// <returns>IgnorePause value</returns>
        public static AudioHandler SetIgnorePause(this AudioHandler handler, bool ignore_pause = true)
        {
			// Like SetLoop, the default is true, so SetIgnorePause() with no argument makes the sound
			// ignore time scale.
			return handler.IgnorePause(ignore_pause);
        }

        /// <summary>
		/// Extension getter for AudioHandler. Assigns the current sound with a specific AudioSource object.
        /// </summary>
        /// <param name="handler">AudioHandler parameter.</param>
        /// <param name="custom_source">Custom audio source.</param>
        /// <returns>AudioSource value.</returns>
		[Obsolete("It is not safe to set AudioSource that can be destroyed on switch between scenes. Better buffer PlayingSound.")]
        public static AudioHandler SetSource(this AudioHandler handler, AudioSource custom_source)
        {
			// The file turns off the CS0618 warning, so calls to members marked Obsolete, this one
			// included, compile without it.
			return handler.Source(custom_source);
        }

        /// <summary>
        /// Extension getter for AudioHandler. Assigns the current sound with a specific AudioStream instance.
        /// </summary>
        /// <param name="handler">AudioHandler parameter.</param>
        /// <param name="custom_stream">Custom audio stream.</param>
        /// <returns>Custom audio stream value.</returns>
        public static AudioHandler SetStream(this AudioHandler handler, AudioStream custom_stream)
        {
			// Passes the stream through unchanged.
			return handler.Stream(custom_stream);
        }

        /// <summary>
        /// Extension getter for AudioHandler. Sets the current audio state to be available only during specific time intervals.
	    /// It works in conjunction with the AudioManager.Update() method, which shuts down the current sound at the end of an interval.
		/// Time intervals are specified as array of floats with [start1, end1, start2, end2, ..] sample points. 
		/// Time is counted in seconds starting from the moment of sound playing.
        /// </summary>
        /// <param name="handler">AudioHandler parameter.</param>
        /// <param name="intervals">Array containing the intervals, see the method above.</param>
        /// <returns>Custom intervals values.</returns>
        public static AudioHandler SetIntervals(this AudioHandler handler, float[] intervals)
        {
			// With the format above, {0, 1.5f, 3, 4} gives the windows 0 to 1.5 s and 3 to 4 s, so
			// the array must hold start and end pairs.
			return handler.Intervals(intervals);
        }

        /// <summary>
        /// Extension getter for AudioHandler.
		/// Assigns the specific AudioMixerGroup object to current sound. 
		/// AudioMixerGroup works in conjunction with AudioMixer which allows to perform high-quality mixings of sounds and apply various types of filters to them.
        /// </summary>
        /// <param name="handler">AudioHandler parameter.</param>
        /// <param name="mixer_group">Mixer group.</param>
        /// <returns>Custom mixer group values.</returns>
        public static AudioHandler SetMixerGroup(this AudioHandler handler, AudioMixerGroup mixer_group)
        {
			// Passes the mixer group through unchanged.
			return handler.MixerGroup(mixer_group);
        }
	}
}
