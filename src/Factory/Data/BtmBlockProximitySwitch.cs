using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings beyond the switch's: the layout of BtmBlockSwitch (12 bytes).
	/// </summary>
	public static class BtmBlockProximitySwitch
	{
		public static void fromBinary(global::BtmBlockProximitySwitch _actor, byte[] _bytes)
		{
			BtmBlockSwitch.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockProximitySwitch _actor)
		{
			return BtmBlockSwitch.toBinary(_actor);
		}
	}
}
