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
			_actor.ConnectorN = BitConverter.ToBoolean(_bytes, 0);
			_actor.ConnectorS = BitConverter.ToBoolean(_bytes, 1);
			_actor.ConnectorW = BitConverter.ToBoolean(_bytes, 2);
			_actor.ConnectorE = BitConverter.ToBoolean(_bytes, 3);
			_actor.StickN = BitConverter.ToBoolean(_bytes, 4);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 5);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 6);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 7);
		}

		public static byte[] toBinary(global::BtmBlockElectric _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write(_actor.ConnectorN);
				writer.Write(_actor.ConnectorS);
				writer.Write(_actor.ConnectorW);
				writer.Write(_actor.ConnectorE);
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
