using System;

namespace Factory.Data
{
	/// <summary>
	/// The Character layout: one byte, the start side (StartLeft: facing left) at offset 0.
	/// </summary>
	public static class Psychobot
	{
		public static void fromBinary(global::Psychobot _actor, byte[] _bytes)
		{
			Character.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::Psychobot _actor)
		{
			return Character.toBinary(_actor);
		}
	}
}
