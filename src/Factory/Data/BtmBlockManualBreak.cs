using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings of its own: four one-byte stick flags, N, S, E, W, at offsets 0 to 3 (4 bytes).
	/// </summary>
	public static class BtmBlockManualBreak
	{
		public static void fromBinary(global::BtmBlockManualBreak _actor, byte[] _bytes)
		{
			BtmBlockBase.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockManualBreak _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
