using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the background id as a 4-byte int at offset 0 (the setter wraps it into the palette's
	/// list), then the stick flags N, S, E, W at offsets 4 to 7 (8 bytes).
	/// </summary>
	public static class ScreenBackgroundSpawner
	{
		public static void fromBinary(global::ScreenBackgroundSpawner _actor, byte[] _bytes)
		{
			_actor.IDBackground = BitConverter.ToInt32(_bytes, 0);
			BtmBlockBase.readSticks(_actor, _bytes, 4);
		}

		public static byte[] toBinary(global::ScreenBackgroundSpawner _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write(_actor.IDBackground);
				BtmBlockBase.writeSticks(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
