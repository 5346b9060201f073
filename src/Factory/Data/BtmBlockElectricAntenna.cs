using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the switch icon id as a 4-byte int at offset 0, the connectors N, S, W, E at offsets 4
	/// to 7, then the stick flags N, S, E, W at offsets 8 to 11 (12 bytes).
	/// </summary>
	public static class BtmBlockElectricAntenna
	{
		public static void fromBinary(global::BtmBlockElectricAntenna _actor, byte[] _bytes)
		{
			_actor.SwitchID = (global::BtmBlockSwitch.SwitchIconID)BitConverter.ToInt32(_bytes, 0);
			_actor.ConnectorN = BitConverter.ToBoolean(_bytes, 4);
			_actor.ConnectorS = BitConverter.ToBoolean(_bytes, 5);
			_actor.ConnectorW = BitConverter.ToBoolean(_bytes, 6);
			_actor.ConnectorE = BitConverter.ToBoolean(_bytes, 7);
			_actor.StickN = BitConverter.ToBoolean(_bytes, 8);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 9);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 10);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 11);
		}

		public static byte[] toBinary(global::BtmBlockElectricAntenna _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.SwitchID);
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
