using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	// The start (examples/Host): scene 0 -> menu -> level 1 (checkpoint, bone, finish) -> paywall (skip) -> level 2.
	[Fact]
	public void StartRunsFromSceneZeroThroughTheFirstLevelAndThePaywallIntoTheNext()
	{
		Host.StartRun run = new Host.StartRun();
		Assert.True(run.Play(1500));
		Assert.Equal(new[] { "init", "menuScene", "LoadScene", "lvl1", "LoadScene", "payWall", "LoadScene", "lvl2" }, run.scenes);
		Assert.True(SaveManager.HasCheckpoint(102) && SaveManager.HasBone(111) && SaveManager.HasCheckpoint(201));
		Assert.Empty(Player.errors);
	}
}
