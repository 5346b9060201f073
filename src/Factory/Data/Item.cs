using System;

namespace Factory.Data
{
	/// <summary>
	/// One stored actor: its palette slot id, its cell on the screen and the settings bytes its class
	/// reader (TypeFactory) reads back.
	/// </summary>
	[Serializable]
	public class Item
	{
		public global::BtmBlockPalette.PaletteSlot id;
		public int li;
		public int co;
		public byte[] data;

		public void load(ActorBase _actor)
		{
			if (data != null && data.Length > 0)
			{
				TypeFactory.fromBinary(_actor, data);
			}
		}
	}
}
