/*
 * Maps a battery's settings to a 14-byte record and back: StartsCharged and CanBeUncharged at
 * bytes 0 and 1, ToggleFreq as a 4-byte float at 2 to 5, connectors N, S, W, E at 6 to 9 and
 * sticks N, S, E, W at 10 to 13.
 */
using System;

namespace Factory.Data
{
	public static class BtmBlockBattery
	{
		public static void fromBinary(global::BtmBlockBattery _actor, byte[] _bytes)
		{
			_actor.StartsCharged = BitConverter.ToBoolean(_bytes, 0);
			_actor.CanBeUncharged = BitConverter.ToBoolean(_bytes, 1);
			_actor.ToggleFreq = BitConverter.ToSingle(_bytes, 2);
			_actor.ConnectorN = BitConverter.ToBoolean(_bytes, 6);
			_actor.ConnectorS = BitConverter.ToBoolean(_bytes, 7);
			_actor.ConnectorW = BitConverter.ToBoolean(_bytes, 8);
			_actor.ConnectorE = BitConverter.ToBoolean(_bytes, 9);
			_actor.StickN = BitConverter.ToBoolean(_bytes, 10);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 11);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 12);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 13);
		}

		public static byte[] toBinary(global::BtmBlockBattery _actor)
		{
			byte[] bytes = new byte[14];
			bytes[0] = BitConverter.GetBytes(_actor.StartsCharged)[0];
			bytes[1] = BitConverter.GetBytes(_actor.CanBeUncharged)[0];
			BitConverter.GetBytes(_actor.ToggleFreq).CopyTo(bytes, 2);
			// The electric record fills bytes 6 onward, and CopyTo throws if it is longer than the
			// 8 bytes left.
			BtmBlockElectric.toBinary(_actor).CopyTo(bytes, 6);
			return bytes;
		}
	}
}
