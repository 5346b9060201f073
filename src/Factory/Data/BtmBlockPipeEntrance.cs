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
			BtmBlockBase.readSticks(_actor, _bytes, 4);
		}

		public static byte[] toBinary(global::BtmBlockPipeEntrance _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.Orientation);
				BtmBlockBase.writeSticks(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
