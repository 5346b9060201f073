using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the item id and the orientation as 4-byte ints at offsets 0 and 4 (the id first, so
	/// the orientation turns the item it spawned), then the stick flags N, S, E, W at offsets 8 to 11
	/// (12 bytes).
	/// </summary>
	public static class ForegroundDecoratorSpawner
	{
		public static void fromBinary(global::ForegroundDecoratorSpawner _actor, byte[] _bytes)
		{
			_actor.ItemID = BitConverter.ToInt32(_bytes, 0);
			_actor.Orientation = (global::eDirection)BitConverter.ToInt32(_bytes, 4);
			BtmBlockBase.readSticks(_actor, _bytes, 8);
		}

		public static byte[] toBinary(global::ForegroundDecoratorSpawner _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write(_actor.ItemID);
				writer.Write((int)_actor.Orientation);
				BtmBlockBase.writeSticks(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
