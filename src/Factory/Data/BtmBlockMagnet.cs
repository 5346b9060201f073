using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings beyond the device's: the layout of OrientedBlockWithSwitchElectricBase (21 bytes).
	/// </summary>
	public static class BtmBlockMagnet
	{
		public static void fromBinary(global::BtmBlockMagnet _actor, byte[] _bytes)
		{
			OrientedBlockWithSwitchElectricBase.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockMagnet _actor)
		{
			return OrientedBlockWithSwitchElectricBase.toBinary(_actor);
		}
	}
}
