using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the connectors in direction id order N, S, W, E at offsets 0 to 3, then the stick
	/// flags N, S, E, W at offsets 4 to 7 (8 bytes), as in the battery's record.
	/// </summary>
	public static class BtmBlockElectric
	{
		public static void fromBinary(global::BtmBlockElectric _actor, byte[] _bytes)
		{
			fromBinary(_actor, _bytes, 0);
		}

		/// <summary>
		/// The connectors and sticks of any electric block's record, from _offset (8 bytes).
		/// </summary>
		public static void fromBinary(global::BtmBlockElectric _actor, byte[] _bytes, int _offset)
		{
			_actor.ConnectorN = BitConverter.ToBoolean(_bytes, _offset);
			_actor.ConnectorS = BitConverter.ToBoolean(_bytes, _offset + 1);
			_actor.ConnectorW = BitConverter.ToBoolean(_bytes, _offset + 2);
			_actor.ConnectorE = BitConverter.ToBoolean(_bytes, _offset + 3);
			BtmBlockBase.readSticks(_actor, _bytes, _offset + 4);
		}

		public static void write(BinaryWriter _writer, global::BtmBlockElectric _actor)
		{
			_writer.Write(_actor.ConnectorN);
			_writer.Write(_actor.ConnectorS);
			_writer.Write(_actor.ConnectorW);
			_writer.Write(_actor.ConnectorE);
			BtmBlockBase.writeSticks(_writer, _actor);
		}

		public static byte[] toBinary(global::BtmBlockElectric _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				write(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
