using System;

namespace Factory.Data
{
	/// <summary>
	/// No settings beyond the switch's (the element it takes is the prefab's): the layout of BtmBlockSwitch (12 bytes).
	/// </summary>
	public static class BtmBlockReceiver
	{
		public static void fromBinary(global::BtmBlockReceiver _actor, byte[] _bytes)
		{
			BtmBlockSwitch.fromBinary(_actor, _bytes);
		}

		public static byte[] toBinary(global::BtmBlockReceiver _actor)
		{
			return BtmBlockSwitch.toBinary(_actor);
		}
	}
}
