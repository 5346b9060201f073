using System;
using System.IO;

namespace Factory.Data
{
	/// <summary>
	/// Four one-byte stick flags at offsets 0 to 3; the array must have at least 4 bytes.
	/// </summary>
	public static class BtmBlockBase
	{
		public static void fromBinary(global::BtmBlockBase _actor, byte[] _bytes)
		{
			_actor.StickN = BitConverter.ToBoolean(_bytes, 0);
			_actor.StickS = BitConverter.ToBoolean(_bytes, 1);
			_actor.StickE = BitConverter.ToBoolean(_bytes, 2);
			_actor.StickW = BitConverter.ToBoolean(_bytes, 3);
		}

		/// <summary>
		/// The stick flags of any actor's record, N, S, E, W at offsets _offset to _offset + 3.
		/// </summary>
		public static void readSticks(global::ActorBase _actor, byte[] _bytes, int _offset)
		{
			_actor.StickN = BitConverter.ToBoolean(_bytes, _offset);
			_actor.StickS = BitConverter.ToBoolean(_bytes, _offset + 1);
			_actor.StickE = BitConverter.ToBoolean(_bytes, _offset + 2);
			_actor.StickW = BitConverter.ToBoolean(_bytes, _offset + 3);
		}

		public static void writeSticks(BinaryWriter _writer, global::ActorBase _actor)
		{
			_writer.Write(_actor.StickN);
			_writer.Write(_actor.StickS);
			_writer.Write(_actor.StickE);
			_writer.Write(_actor.StickW);
		}

		/// <summary>
		/// The four stick flags alone, the record of every actor without settings of its own.
		/// </summary>
		public static byte[] toBinary(global::ActorBase _actor)
		{
			return new byte[]
			{
				BitConverter.GetBytes(_actor.StickN)[0],
				BitConverter.GetBytes(_actor.StickS)[0],
				BitConverter.GetBytes(_actor.StickE)[0],
				BitConverter.GetBytes(_actor.StickW)[0],
			};
		}
	}
}
