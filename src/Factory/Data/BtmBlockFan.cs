using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings beyond the device's: the layout of OrientedBlockWithSwitchElectricBase (21 bytes).
	/// </summary>
	public static class BtmBlockFan
	{
		public static void fromBinary(global::BtmBlockFan _actor, byte[] _bytes)
		{
			OrientedBlockWithSwitchElectricBase.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockFan _actor)
		{
			return OrientedBlockWithSwitchElectricBase.toBinary(_actor);
		}
	}
}
