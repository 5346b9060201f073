using System;

namespace Factory.Data
{
	/// <summary>
	/// One screen of a stored level: its place in the level's screen grid and its layers.
	/// </summary>
	[Serializable]
	public class Screen
	{
		public int li;
		public int co;
		public Layer[] layers;
	}
}
