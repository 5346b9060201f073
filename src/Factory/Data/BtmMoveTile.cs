using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings of its own: four one-byte stick flags, N, S, E, W, at offsets 0 to 3 (4 bytes).
	/// </summary>
	public static class BtmMoveTile
	{
		public static void fromBinary(global::BtmMoveTile _actor, byte[] _bytes)
		{
			BtmBlockBase.readSticks(_actor, _bytes, 0);
		}

		public static byte[] toBinary(global::BtmMoveTile _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
