/*
 * Treats the observer's record as stick flags alone: N, S, E and W are read from bytes 0 to 3 and
 * written in that order by BtmBlockBase.toBinary.
 */
using System;

namespace Factory.Data
{
	public static class BlockSwitchObserver
	{
		public static void fromBinary(global::BlockSwitchObserver _actor, byte[] _bytes)
		{
			_actor.StickN = BitConverter.ToBoolean(_bytes, 0);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 1);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 2);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 3);
		}

		public static byte[] toBinary(global::BlockSwitchObserver _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
