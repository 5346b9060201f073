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
			_actor.StickN = BitConverter.ToBoolean(_bytes, 8);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 9);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 10);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 11);
		}

		public static byte[] toBinary(global::BtmBlockDoorBase _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.SwitchID);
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
