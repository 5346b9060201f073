/*
 * Serializable container that keeps layers and groups in two separate lists and can point to a
 * parent list. The field declarations do not create the lists, so init must run before clear or
 * either add method. Both add methods number elements across the two lists together.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class PsdElementList
{
	public PsdElementList parent
	{
		get;
		set;
	}

	public List<PsdLayer> layers;
	public List<PsdLayerGroup> groups;

	public void init()
	{
		this.layers = new List<PsdLayer>();
		this.groups = new List<PsdLayerGroup>();
	}
	
	public void clear()
	{
		this.layers.Clear();
		this.groups.Clear();
	}
	
	public void addLayer(PsdLayer _element)
	{
		// The index counts both lists, so it gives the element's position in insertion order
		// across layers and groups. For example, after two layers and one group, the next element
		// added gets index 3.
		_element.index = this.layers.Count + this.groups.Count;
		this.layers.Add(_element);
	}
	
	public void addGroup(PsdLayerGroup _element)
	{
		_element.index = this.layers.Count + this.groups.Count;
		this.groups.Add(_element);
	}
}
