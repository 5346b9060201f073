using System;

namespace Factory.Data
{
	/// <summary>
	/// A 4-byte channel at offset 0: portals of the same channel are linked.
	/// </summary>
	public static class Portal
	{
		public static void fromBinary(global::Portal _actor, byte[] _bytes)
		{
			_actor.Channel = BitConverter.ToInt32(_bytes, 0);
		}

		public static byte[] toBinary(global::Portal _actor)
		{
			return BitConverter.GetBytes(_actor.Channel);
		}
	}
}
