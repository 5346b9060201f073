using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the orientation of the mouth as a 4-byte int at offset 0, then the stick flags N, S, E, W at offsets 4 to 7
	/// (8 bytes).
	/// </summary>
	public static class BtmBlockPipeEntrance
	{
		public static void fromBinary(global::BtmBlockPipeEntrance _actor, byte[] _bytes)
		{
			_actor.Orientation = (global::eDirection)BitConverter.ToInt32(_bytes, 0);
			_actor.StickN = BitConverter.ToBoolean(_bytes, 4);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 5);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 6);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 7);
		}

		public static byte[] toBinary(global::BtmBlockPipeEntrance _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.Orientation);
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
