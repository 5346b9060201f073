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
			_actor.StickN = BitConverter.ToBoolean(_bytes, 8);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 9);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 10);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 11);
		}

		public static byte[] toBinary(global::ForegroundDecoratorSpawner _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write(_actor.ItemID);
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
