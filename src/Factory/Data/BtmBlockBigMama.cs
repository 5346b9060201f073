using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings beyond the split block's: its layout (4 bytes of stick flags).
	/// </summary>
	public static class BtmBlockBigMama
	{
		public static void fromBinary(global::BtmBlockBigMama _actor, byte[] _bytes)
		{
			BtmBlockSplit.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockBigMama _actor)
		{
			return BtmBlockSplit.toBinary(_actor);
		}
	}
}
