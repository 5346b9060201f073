using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings beyond the electric block's: the layout of BtmBlockElectric (8 bytes).
	/// </summary>
	public static class BtmBlockElectricLink
	{
		public static void fromBinary(global::BtmBlockElectricLink _actor, byte[] _bytes)
		{
			BtmBlockElectric.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockElectricLink _actor)
		{
			return BtmBlockElectric.toBinary(_actor);
		}
	}
}
