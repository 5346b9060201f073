/*
 * Writes and reads a Slime actor as 9 bytes: the element as an int at offset 0, StartLeft at 4,
 * and the north, south, east and west stick flags at 5 to 8.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Factory.Data {
	public static class Slime {
		public static void fromBinary(global::Slime _actor, byte[] _bytes) {
			_actor.SlimeElement = (eElement)BitConverter.ToInt32(_bytes, 0);
			_actor.StartLeft = BitConverter.ToBoolean(_bytes, 4);
			_actor.StickN = BitConverter.ToBoolean(_bytes, 5);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 6);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 7);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 8);
		}

		public static byte[] toBinary(global::Slime _actor) {
			byte[] bytes = new byte[9];
			BitConverter.GetBytes((int)_actor.SlimeElement).CopyTo(bytes, 0);
			bytes[4] = BitConverter.GetBytes(_actor.StartLeft)[0];
			// The block's own bytes fill offset 5 onward, where fromBinary expects the four stick
			// flags; more than four bytes would make CopyTo throw.
			BtmBlockBase.toBinary(_actor).CopyTo(bytes, 5);
			return bytes;
		}
	}
}
