using System;

namespace Factory.Data
{
	/// <summary>
	/// A level as it is stored: in a BakedLevel for the game's own levels, or as JSON in a community
	/// level file. BtmLevel.Load reads it.
	/// </summary>
	[Serializable]
	public class Level
	{
		public ulong workshopId;
		public string title;
		public string description;
		public LevelGoal goal;
		public int customBackgroundMusicID;

		public int screenw;
		public int screenh;
		public int voidw;
		public int voidh;

		public global::BtmBlockPalette.PaletteSlot groundSkin;
		public int subGroundSkin;
		public int editScrLi = -1;
		public int editScrCo = -1;

		public int inventorySize;
		public int movePar;
		public int version;

		public Screen[] screens;
	}
}
