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
			BtmBlockElectric.fromBinary(_actor, _bytes, 4);
		}

		public static byte[] toBinary(global::BtmBlockElectricAntenna _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.SwitchID);
				BtmBlockElectric.write(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
