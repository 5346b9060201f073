using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the paint material as a 4-byte int at offset 0, then the stick flags N, S, E, W at offsets 4 to 7
	/// (8 bytes).
	/// </summary>
	public static class BtmBlockPaint
	{
		public static void fromBinary(global::BtmBlockPaint _actor, byte[] _bytes)
		{
			_actor.PaintMaterial = (global::eMaterial)BitConverter.ToInt32(_bytes, 0);
			BtmBlockBase.readSticks(_actor, _bytes, 4);
		}

		public static byte[] toBinary(global::BtmBlockPaint _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.PaintMaterial);
				BtmBlockBase.writeSticks(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
