using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Layout: the switch icon id as a 4-byte int at offset 0, one byte each for HideSwitchIdIcon,
	/// ToggleActivation, AllowLinkFeedback and OneShotActivation at offsets 4 to 7, then the stick
	/// flags N, S, E, W at offsets 8 to 11 (12 bytes).
	/// </summary>
	public static class BtmBlockSwitch
	{
		public static void fromBinary(global::BtmBlockSwitch _actor, byte[] _bytes)
		{
			_actor.SwitchID = (global::BtmBlockSwitch.SwitchIconID)BitConverter.ToInt32(_bytes, 0);
			_actor.HideSwitchIdIcon = BitConverter.ToBoolean(_bytes, 4);
			_actor.ToggleActivation = BitConverter.ToBoolean(_bytes, 5);
			_actor.AllowLinkFeedback = BitConverter.ToBoolean(_bytes, 6);
			_actor.OneShotActivation = BitConverter.ToBoolean(_bytes, 7);
			BtmBlockBase.readSticks(_actor, _bytes, 8);
		}

		public static byte[] toBinary(global::BtmBlockSwitch _actor)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write((int)_actor.SwitchID);
				writer.Write(_actor.HideSwitchIdIcon);
				writer.Write(_actor.ToggleActivation);
				writer.Write(_actor.AllowLinkFeedback);
				writer.Write(_actor.OneShotActivation);
				BtmBlockBase.writeSticks(writer, _actor);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
