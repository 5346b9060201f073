using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the switch icon id and the orientation as 4-byte ints at offsets 0 and 4, then the
	/// stick flags N, S, E, W at offsets 8 to 11 (12 bytes).
	/// </summary>
	public static class BtmBlockDoorBase
	{
		public static void fromBinary(global::BtmBlockDoorBase _actor, byte[] _bytes)
		{
			_actor.SwitchID = (global::BtmBlockSwitch.SwitchIconID)BitConverter.ToInt32(_bytes, 0);
			_actor.Orientation = (global::eDirection)BitConverter.ToInt32(_bytes, 4);
			BtmBlockBase.readSticks(_actor, _bytes, 8);
		}

		public static byte[] toBinary(global::BtmBlockDoorBase _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.SwitchID);
				writer.Write((int)_actor.Orientation);
				BtmBlockBase.writeSticks(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
