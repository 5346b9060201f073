using System;

namespace Factory.Data
{
	/// <summary>
	/// The actors of one layer of a stored screen (the layer type is BtmLayer.eBtmLayerType).
	/// </summary>
	[Serializable]
	public class Layer
	{
		public int type;
		public Item[] items;
	}
}
