/*
 * Checks that a plain Start loads InitScene and then MainMenu within three seconds.
 */
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void Boots_from_InitScene_to_MainMenu()
		{
			Start();
			Host.Game.Wait(3f);
			Assert.Equal("MainMenu", Host.Game.SceneName);
			int init = output.FindIndex(l => l.Contains("[scene] loading InitScene"));
			int menu = output.FindIndex(l => l.Contains("[scene] loading MainMenu"));
			// Both load lines must be logged, with MainMenu's after InitScene's.
			Assert.True(init >= 0 && menu > init, string.Join("\n", output));
		}
	}
}
