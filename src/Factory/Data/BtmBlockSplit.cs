using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings of its own (its size is the prefab's): four one-byte stick flags, N, S, E, W, at offsets 0 to 3 (4 bytes).
	/// </summary>
	public static class BtmBlockSplit
	{
		public static void fromBinary(global::BtmBlockSplit _actor, byte[] _bytes)
		{
			BtmBlockBase.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockSplit _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
