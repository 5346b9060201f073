using System;
using UnityEngine;

namespace Factory.Data
{
	/// <summary>
	/// The exit has no settings: it is written with no bytes (Item.load then does not call the
	/// reader), and bytes found for it are reported and left unread.
	/// </summary>
	public static class PortalExit
	{
		public static void fromBinary(global::PortalExit _actor, byte[] _bytes)
		{
			if (_bytes != null && _bytes.Length > 0)
			{
				Debug.LogWarning("PortalExit has no settings; " + _bytes.Length + " bytes left unread for " + _actor.name);
			}
		}

		public static byte[] toBinary(global::PortalExit _actor)
		{
			return new byte[0];
		}
	}
}
