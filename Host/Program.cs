// The start: `dotnet run --project Host [Scene]` runs the game and reads the player's commands, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// OBTAVEL_DATA overrides the data folder, else data under the solution root is used;
			// OBTAVEL_NETWORK=none makes the engine report no network.
			string data = Environment.GetEnvironmentVariable("OBTAVEL_DATA") ?? Path.Combine(Game.Root, "data");
			if (Environment.GetEnvironmentVariable("OBTAVEL_NETWORK") == "none")
				EngineHost.Reachability = NetworkReachability.NotReachable;
			Game.Start(data, args.Length > 0 ? args[0] : null);
			// Three seconds of play run before the first command is read.
			Game.Wait(3f);
			string line;
			while ((line = Console.ReadLine()) != null) {
				// Words are split on spaces with blank entries dropped; an empty line is skipped.
				var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				try {
					// A failing command (missing word, bad number or key name) prints its message
					// and reading goes on; quit, or a quit request from the game, ends the loop.
					if (!Run(words) || EngineHost.QuitRequested)
						break;
				}
				catch (Exception ex) {
					Console.WriteLine("error: " + ex.Message);
				}
			}
			return 0;
		}

		/// <summary>
		/// Invariant culture, so 0.5 parses the same in any locale.
		/// </summary>
		static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		static bool Run(string[] w)
		{
			bool found = true;
			switch (w[0]) {
				case "tap": found = Game.Tap(w[1]); break;
				case "drag": found = Game.Drag(w[1], new Vector3(Number(w[2]), Number(w[3]))); break;
				case "hold": found = Game.Hold(w[1], Number(w[2])); break;
				case "key": Game.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
				case "wait": Game.Wait(Number(w[1])); break;
				case "tree": Console.Write(Game.Tree(w.Length > 1 ? w[1] : null)); break;
				case "scene": Console.WriteLine("scene: " + Game.SceneName); break;
				case "quit": return false;
				default: Console.WriteLine("commands: tap PATH, drag PATH X Y, hold PATH SECONDS, key KEYCODE, wait SECONDS, tree [PATH], scene, quit"); break;
			}
			if (!found)
				Console.WriteLine("no object " + w[1]);
			return true;
		}
	}
}
