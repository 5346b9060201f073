using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the device's settings as OrientedBlockWithSwitchElectricBase writes them (offsets 0
	/// to 20), then the mode (Canon.eMode) as a 4-byte int at offset 21 (25 bytes).
	/// </summary>
	public static class BtmBlockCanon
	{
		public static void fromBinary(global::BtmBlockCanon _actor, byte[] _bytes)
		{
			OrientedBlockWithSwitchElectricBase.fromBinary(_actor, _bytes);
			_actor.Mode = (global::Canon.eMode)BitConverter.ToInt32(_bytes, 21);
		}

		public static byte[] toBinary(global::BtmBlockCanon _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write(OrientedBlockWithSwitchElectricBase.toBinary(_actor));
				writer.Write((int)_actor.Mode);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
