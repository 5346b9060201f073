using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings beyond the device's: the layout of OrientedBlockWithSwitchElectricBase (21 bytes).
	/// </summary>
	public static class BtmBlockLaserBase
	{
		public static void fromBinary(global::BtmBlockLaserBase _actor, byte[] _bytes)
		{
			OrientedBlockWithSwitchElectricBase.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockLaserBase _actor)
		{
			return OrientedBlockWithSwitchElectricBase.toBinary(_actor);
		}
	}
}
