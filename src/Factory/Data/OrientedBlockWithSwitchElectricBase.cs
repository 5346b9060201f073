using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: orientation, switch icon id and tick channel as 4-byte ints at offsets 0, 4 and 8,
	/// StartActivated at offset 12, the connectors N, S, W, E at offsets 13 to 16, then the stick
	/// flags N, S, E, W at offsets 17 to 20 (21 bytes).
	/// </summary>
	public static class OrientedBlockWithSwitchElectricBase
	{
		public static void fromBinary(global::OrientedBlockWithSwitchElectricBase _actor, byte[] _bytes)
		{
			_actor.Orientation = (global::eDirection)BitConverter.ToInt32(_bytes, 0);
			_actor.SwitchID = (global::BtmBlockSwitch.SwitchIconID)BitConverter.ToInt32(_bytes, 4);
			_actor.TickChannel = BitConverter.ToInt32(_bytes, 8);
			_actor.StartActivated = BitConverter.ToBoolean(_bytes, 12);
			BtmBlockElectric.fromBinary(_actor, _bytes, 13);
		}

		public static byte[] toBinary(global::OrientedBlockWithSwitchElectricBase _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.Orientation);
				writer.Write((int)_actor.SwitchID);
				writer.Write(_actor.TickChannel);
				writer.Write(_actor.StartActivated);
				BtmBlockElectric.write(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
