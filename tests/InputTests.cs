using System.IO;
using UnityEngine;
using Xunit;

// Rules of the input listener stack (BtmInputManager): only the top listener may listen, and the game
// listens only when the stack is empty. Seen through the level editor: a click places a block, F5 tests.
public class InputTests : GameTest
{
	bool placedAt(int _li, int _co)
	{
		return Level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _li, _co) != null;
	}

	[Fact]
	public void AMenuOnTopStopsTheGameAndRemovingItGivesItBack()
	{
		// A community level with a robot spawn, opened in the editor.
		FileInfo file = PlayLevel(LevelGoal.Exit, new[] { Layer(BtmLayer.eBtmLayerType.BLT_Player, Item(BtmBlockPalette.PaletteSlot.PlayerSpawn, 1, 1)) });
		Main.LoadLevel(file, BtmLevel.LevelMode.Edit, false, LevelContext.EditorCreate);
		RunFrames(3);
		BtmInputListener menu = new BtmInputListener(InputListenerType.Menu);
		BtmInputListener button = new BtmInputListener(InputListenerType.Button);

		// As a community menu page does when shown.
		Manager.input.PushListener(menu);
		ClickCell(3, 3);
		Press(KeyCode.F5);
		Assert.False(placedAt(3, 3));
		Assert.True(Level.IsInEditMode());

		// A button over the menu takes the top; pushed again, the menu goes back on top, once.
		Manager.input.PushListener(button);
		Assert.Equal(InputListenerType.Button, Manager.input.ListenerType);
		Assert.False(Manager.input.CanListen(menu));
		Manager.input.PushListener(menu);
		Assert.True(Manager.input.CanListen(menu));
		Manager.input.RemoveListener(menu);
		Assert.True(Manager.input.CanListen(button));
		ClickCell(3, 3);
		Assert.False(placedAt(3, 3));

		Manager.input.RemoveListener(button);
		Assert.Equal(InputListenerType.Game, Manager.input.ListenerType);
		Assert.False(Manager.input.CanListen(button));
		ClickCell(3, 3);
		Assert.True(placedAt(3, 3));
		Press(KeyCode.F5);
		Assert.False(Level.IsInEditMode());
	}
}
