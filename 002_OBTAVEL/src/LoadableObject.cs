/*
 * Base for named loads that can go three ways: queued on the scene loader for the next transition,
 * started at once as a coroutine, or held as a scene offer that queues itself when a transition
 * targets one of its scenes. GetEnumerator runs the subclass instruction once and sets
 * loadPrepared first, so any later enumeration only waits for isDone. A static list of running
 * async loads, matched by identifier, prevents duplicate starts and lets AbortLoad stop a load by
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using OBTAVEL.SceneManagement;

namespace OBTAVEL
{

public abstract class LoadableObject : ILoadable, ISceneOffer
{
	public class LoadableEnumerator : LoadableObject
	{
		private readonly IEnumerator instruction;
		public LoadableEnumerator( IEnumerator instruction, string identifier ) : base( identifier )
		{
			this.instruction = instruction;
		}
		public override float progress
		{
			// Progress cycles from 0 to 1 every second of Time.time; it does not measure the
			// instruction itself.
			get { return Mathf.Repeat( Time.time, 1 ); }
		}
		protected override IEnumerator GetInstruction() { return instruction; }
	}

	public string identifier { get; protected set; }
	public bool loadPrepared;
	private static List<LoadableObject> async_load_objects = new List<LoadableObject>();
	protected Coroutine async_load_coroutine;
	public abstract float progress { get; }
	public bool isDone { get; protected set; }

	protected ICollection<string> dependent_scenes;
	protected long content_length;

	public LoadableObject( string identifier )
	{
		this.identifier = identifier;
	}

	protected abstract IEnumerator GetInstruction();

	[Obsolete( "Method renamed to LoadForNextScene()" )]
	public LoadableObject Preload()
	{
		return LoadForNextScene();
	}

	public LoadableObject LoadForNextScene()
	{
		// Only a fresh load is queued. A done or already started one logs an error but still
		// returns this for chaining.
		if (!isDone && !loadPrepared) {
			SceneLoaderBase.AddLoadable( this );
		}
		else {
			Debug.LogError( "LoadableObject already loaded, but you try call LoadForNextScene()." );
		}
		return this;
	}

	public LoadableObject LoadAsync()
	{
		if (!isDone && !loadPrepared) {
			// An entry with the same identifier, even from another instance, counts as a running
			// load, so no second coroutine starts.
			for (int i = 0; i < async_load_objects.Count; i++) {
				if (async_load_objects[i].identifier == identifier) {
					return this; // this instance already in load-queue
				}
			}
			async_load_objects.Add( this );
			async_load_coroutine = CoroutineHandler.Start( GetEnumerator() );
		}
		return this;
	}

	public LoadableObject LoadOnZeroScene()
	{
		LoadForNextScene();
		// Always queued for the next scene. It is also started at once outside play mode in the
		// editor, or when the active scene is not build index 0.
		if ((UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying)
		    || SceneManager.GetActiveScene().buildIndex != 0) {
			LoadAsync();
		}
		return this;
	}

	public string GetProgressBytesString()
	{
		if (content_length == 0) {
			return string.Empty;
		}
		// Example: content_length 2048 and progress 0.5 give 1024 bytes, formatted as 1/2 Kb.
		return BytesToString( (long)(content_length * this.progress), content_length );
	}

	public IEnumerator GetEnumerator()
	{
		if (loadPrepared) {
			// if this instance already in progress - continue waiting
			while (!isDone) {
				yield return null;
			}
		}
		else {
			isDone = false;
			// loadPrepared is set before the first yield, so a second enumeration of this object
			// takes the waiting branch instead of running the instruction again.
			loadPrepared = true;
			yield return GetInstruction();
			isDone = true;
			for (int i = 0; i < async_load_objects.Count; i++) {
				if (async_load_objects[i].identifier == identifier) {
					async_load_objects.RemoveAt( i );
					break;
				}
			}
			this.async_load_coroutine = null;
		}
	}

	public virtual void Dispose()
	{
		// Marking the load done ends any enumeration waiting on isDone and makes the scene offer
		// invalid.
		this.isDone = true;
		this.async_load_coroutine = null;
	}

	public LoadableObject SetNecessaryAll()
	{
		return SetNecessaryFor( new HashSet<string>() );
	}

	public LoadableObject SetNecessaryFor( ICollection<string> necessary_for_scenes )
	{
		if (!this.isDone) {
			string target_scene = SceneLoaderBase.GetTargetSceneName();
			string current_scene = SceneLoaderBase.GetCurrentSceneName();
			// An empty scene collection means every target scene, which is what SetNecessaryAll
			// passes. A matching transition away from the current scene queues the load now and
			// drops any registered offer. Otherwise the object registers as an offer only once,
			// tracked by dependent_scenes being non-null.
			if (target_scene != current_scene
				&& (necessary_for_scenes.Count == 0
					|| necessary_for_scenes.Contains( target_scene ))) {
				SceneLoaderBase.AddLoadable( this );
				if (this.dependent_scenes != null) {
					SceneLoaderBase.RemoveOffer( this );
				}
				this.dependent_scenes = necessary_for_scenes;
			}
			else {
				if (this.dependent_scenes == null) {
					SceneLoaderBase.AddOffer( this );
				}
				this.dependent_scenes = necessary_for_scenes;
			}
		}
		return this;
	}

	public LoadableObject ClearNecessaryAll()
	{
		if (!this.isDone) {
			SceneLoaderBase.RemoveOffer( this );
			this.dependent_scenes = null;
		}
		return this;
	}

	public bool IsValidURL()
	{
		try {
			Uri uriResult;
			return Uri.TryCreate( identifier, UriKind.Absolute, out uriResult )
				&& (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps)
				&& uriResult.IsWellFormedOriginalString();
		}
		catch {
			return false;
		}
	}

	#region ISceneOffer implementation

	int ISceneOffer.priority { get { return 40; } }

	bool ISceneOffer.IsEmpty()
	{
		return false;
	}

	bool ISceneOffer.IsValid()
	{
		return !this.isDone && this.dependent_scenes != null;
	}

	OfferReply ISceneOffer.TryShow( string current_scene, string target_scene )
	{
		// Queues the load by the same scene rule as SetNecessaryFor and always answers Skipped.
		if (current_scene != target_scene
			&& (this.dependent_scenes.Count == 0
				|| this.dependent_scenes.Contains( target_scene ))) {
			SceneLoaderBase.AddLoadable( this );
		}
		return OfferReply.Skipped;
	}

	ICollection<string> ISceneOffer.ScenesList()
	{
		return this.dependent_scenes;
	}

	string ISceneOffer.OfferScene()
	{
		return null;
	}

	#endregion

	public static void AbortLoad( string identifier )
	{
		if (string.IsNullOrEmpty( identifier )) {
			return;
		}
		for (int i = 0; i < async_load_objects.Count; i++) {
			if (async_load_objects[i].identifier == identifier) {
				CoroutineHandler.Stop( async_load_objects[i].async_load_coroutine );
				async_load_objects[i].Dispose();
				async_load_objects.RemoveAt( i );
				break;
			}
		}
		SceneLoaderBase.RemoveLoadable( identifier );
	}

	/// <summary> Форматированное представление количества байт. </summary>
	public static string BytesToString( long current, long total )
	{
		// pow is the whole number of 1024 steps in total, never below 0, and pow 0 falls to the
		// default b unit. Example: total 1536 gives pow 1 and t 1.5; current 768 then gives c
		// 0.75, printed as 0.75/1.5 Kb.
		int pow = Mathf.Max( 0, (int)Mathf.Floor( Mathf.Log( total, 1024 ) ) );
		double divider = Math.Pow( 1024, pow );
		double c = Math.Round( current / divider, 2 );
		double t = Math.Round( total / divider, 2 );
		string unit;
		switch (pow) {
		default: unit = "b"; break;
		case 1:  unit = "Kb"; break;
		case 2:  unit = "Mb"; break;
		case 3:  unit = "Gb"; break;
		}
		return string.Format( "{0}/{1} {2}", c, t, unit ); // 1,00/12,00 Mb
	}

}

}
