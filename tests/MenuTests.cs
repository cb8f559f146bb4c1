using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void J1_LaunchShowsStoryThenMenuWithNewPlayersGems()
	{
		using (Game g = new Game())
		{
			Assert.Contains("[StoryUI]", g.Screen);
			g.ToMenu();
			string screen = g.Screen;
			Assert.Contains("[MainUI]", screen);
			Assert.DoesNotContain("[StoryUI]", screen);
			Assert.Contains("Gems: 3", screen);
			Assert.Equal(3, g.Data.gems.Value);
			Assert.NotNull(GameManager.Instance.CurrentStone);
		}
	}
}
