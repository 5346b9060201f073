using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the event type as a 4-byte int at offset 0, then the stick flags N, S, E, W at offsets
	/// 4 to 7 (8 bytes).
	/// </summary>
	public static class BtmBlockTrigger
	{
		public static void fromBinary(global::BtmBlockTrigger _actor, byte[] _bytes)
		{
			_actor.EventType = (global::TriggerEventType)BitConverter.ToInt32(_bytes, 0);
			BtmBlockBase.readSticks(_actor, _bytes, 4);
		}

		public static byte[] toBinary(global::BtmBlockTrigger _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.EventType);
				BtmBlockBase.writeSticks(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
