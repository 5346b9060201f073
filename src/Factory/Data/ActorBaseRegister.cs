/*
 * Reads four stick flags, N, S, E and W, from bytes 0 to 3, and writes them back in that order
 * through the four-byte record of BtmBlockBase.toBinary.
 */
using System;

namespace Factory.Data
{
	public static class ActorBaseRegister
	{
		public static void fromBinary(global::ActorBaseRegister _actor, byte[] _bytes)
		{
			_actor.StickN = BitConverter.ToBoolean(_bytes, 0);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 1);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 2);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 3);
		}

		public static byte[] toBinary(global::ActorBaseRegister _actor)
		{
			return BtmBlockBase.toBinary(_actor);
		}
	}
}
