using UnityEngine;
using Xunit;

// BtmMain boots with the save loaded, its camera, HUD and level root, and the managers registered.
public class StartTests : GameTest
{
	[Fact]
	public void BootsWithSaveCameraHudAndManagers()
	{
		StartGame();

		Assert.NotNull(Main);
		Assert.True(BtmGameSave.isInit);
		Assert.NotNull(Main.Hud);
		Assert.NotNull(Main.LevelRootTR);
		Assert.True(Main.MainCamera.m_MainCamera);
		Assert.True(Manager.input && Manager.action && Manager.audio && Manager.feedback && Manager.settings && Manager.quality && Manager.achievement);
		Assert.Null(Main.Level);
	}
}
