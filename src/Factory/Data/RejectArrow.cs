using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings of its own: four one-byte stick flags, N, S, E, W, at offsets 0 to 3 (4 bytes).
	/// </summary>
	public static class RejectArrow
	{
		public static void fromBinary(global::RejectArrow _actor, byte[] _bytes)
		{
			BtmBlockBase.readSticks(_actor, _bytes, 0);
		}

		public static byte[] toBinary(global::RejectArrow _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
