using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings of its own (links come from the neighbours): four one-byte stick flags, N, S, E, W, at offsets 0 to 3 (4 bytes).
	/// </summary>
	public static class BtmBlockPipe
	{
		public static void fromBinary(global::BtmBlockPipe _actor, byte[] _bytes)
		{
			BtmBlockBase.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockPipe _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
