using System;

namespace Factory.Data
{
	/// <summary>
	/// One byte: the start side (StartLeft) at offset 0.
	/// </summary>
	public static class Character
	{
		public static void fromBinary(global::Character _actor, byte[] _bytes)
		{
			_actor.StartLeft = BitConverter.ToBoolean(_bytes, 0);
		}

		public static byte[] toBinary(global::Character _actor)
		{
			byte[] bytes = new byte[1];
			bytes[0] = BitConverter.GetBytes(_actor.StartLeft)[0];
			return bytes;
		}
	}
}
