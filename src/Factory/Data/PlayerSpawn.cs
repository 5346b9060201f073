using System;

namespace Factory.Data
{
	/// <summary>
	/// A 4-byte player id at offset 0, then one byte for the robot's start side (StartLeft).
	/// </summary>
	public static class PlayerSpawn
	{
		public static void fromBinary(global::PlayerSpawn _actor, byte[] _bytes)
		{
			_actor.PlayerID = (global::PlayerSpawn.ePlayerID)BitConverter.ToInt32(_bytes, 0);
			_actor.StartLeft = BitConverter.ToBoolean(_bytes, 4);
		}

		public static byte[] toBinary(global::PlayerSpawn _actor)
		{
			byte[] bytes = new byte[5];
			BitConverter.GetBytes((int)_actor.PlayerID).CopyTo(bytes, 0);
			bytes[4] = BitConverter.GetBytes(_actor.StartLeft)[0];
			return bytes;
		}
	}
}
