using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Starts the game in a fresh data folder and keeps what it prints.
	public abstract class GameTest : IDisposable
	{
		protected readonly List<string> output = new List<string>();
		readonly string data = Path.Combine(Path.GetTempPath(), "obtavel-test-" + Guid.NewGuid().ToString("N"));

		// The scripts' statics are kept as they stand before any test touches them.
		protected GameTest() => Host.Game.Load(data);

		protected void Start(string first_scene = null)
		{
			EngineHost.Output = output.Add;
			Host.Game.Start(data, first_scene);
		}

		// Starts the game at the scene and lets it run until that scene is loaded, before its objects have started.
		protected void StartLoaded(string scene)
		{
			Start(scene);
			for (int i = 0; i < 500 && Host.Game.SceneName != scene; i++)
				Host.Game.Wait(0.01f);
		}

		protected bool Printed(string text) => output.Exists(line => line.Contains(text));

		// Every sound and voice a test's run asks for has its clip in the player's language or in no language.
		public void Dispose()
		{
			try { Directory.Delete(data, true); } catch (IOException) { }
			Assert.False(Printed("not found") || Printed("no clip to play"), string.Join("\n", output));
		}
	}
}
