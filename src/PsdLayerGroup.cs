/*
 * Serializable group whose init creates its own child element list and initializes it.
 */
using System;

[System.Serializable]
public class PsdLayerGroup : PsdElement
{
	public PsdElementList elements;

	public void init()
	{
		this.elements = new PsdElementList();
		this.elements.init();
	}
}
