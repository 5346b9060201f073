using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings of its own (the palette slot tells which memory block): four one-byte stick flags, N, S, E, W, at offsets 0 to 3 (4 bytes).
	/// </summary>
	public static class BtmBlockMemory
	{
		public static void fromBinary(global::BtmBlockMemory _actor, byte[] _bytes)
		{
			BtmBlockBase.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockMemory _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
