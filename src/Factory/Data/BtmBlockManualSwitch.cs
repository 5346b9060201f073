using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings beyond the switch's: the layout of BtmBlockSwitch (12 bytes).
	/// </summary>
	public static class BtmBlockManualSwitch
	{
		public static void fromBinary(global::BtmBlockManualSwitch _actor, byte[] _bytes)
		{
			BtmBlockSwitch.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockManualSwitch _actor)
		{
			return BtmBlockSwitch.toBinary(_actor);
		}
	}
}
