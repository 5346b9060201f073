using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// No settings of its own (links come from the neighbours): four one-byte stick flags, N, S, E, W, at offsets 0 to 3 (4 bytes).
	/// </summary>
	public static class BtmBlockPipe
	{
		public static void fromBinary(global::BtmBlockPipe _actor, byte[] _bytes)
		{
			_actor.StickN = BitConverter.ToBoolean(_bytes, 0);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 1);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 2);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 3);
		}

		public static byte[] toBinary(global::BtmBlockPipe _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write(_actor.StickN);
				writer.Write(_actor.StickS);
				writer.Write(_actor.StickE);
				writer.Write(_actor.StickW);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
