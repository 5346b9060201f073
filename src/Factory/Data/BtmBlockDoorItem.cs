using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings of its own (its door base drives it): four one-byte stick flags, N, S, E, W, at offsets 0 to 3 (4 bytes).
	/// </summary>
	public static class BtmBlockDoorItem
	{
		public static void fromBinary(global::BtmBlockDoorItem _actor, byte[] _bytes)
		{
			BtmBlockBase.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockDoorItem _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
