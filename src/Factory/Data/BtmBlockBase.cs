using System;

namespace Factory.Data
{
	/// <summary>
	/// Four one-byte stick flags at offsets 0 to 3; the array must have at least 4 bytes.
	/// </summary>
	public static class BtmBlockBase
	{
		public static void fromBinary(global::BtmBlockBase _actor, byte[] _bytes)
		{
			_actor.StickN = BitConverter.ToBoolean(_bytes, 0);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 1);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 2);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 3);
		}

		public static byte[] toBinary(global::BtmBlockBase _actor)
		{
			return new byte[]
			{
				BitConverter.GetBytes(_actor.StickN)[0],
				BitConverter.GetBytes(_actor.StickS)[0],
				BitConverter.GetBytes(_actor.StickE)[0],
				BitConverter.GetBytes(_actor.StickW)[0],
			};
		}
	}
}
