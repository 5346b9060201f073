using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuPageRobot : BaseMonoBehaviour
{
	public UILabel memoryBlockCountLabel;
	public GameObject[] inactiveWhenLocked;
	public GameObject[] inactiveWhenUnlocked;
	public GameObject[] inactiveWhenRepaired;

	private GameObject[] allObjects;
	private bool[] allObjectStates;

	/// <summary>
	/// The total of 15 is fixed in the format, not taken from the chapter.
	/// </summary>
	public string memoryBlockCountFormat = "{0} / 15";



	protected void Awake()
	{
		initObjectList();
	}

	public void setup(ChapterSave _chapter)
	{
		memoryBlockCountLabel.text = memoryBlockCountFormat.format(_chapter.memoryBlockCount);
		setup(_chapter.state);
	}

	private void initObjectList()
	{
		// Build list of all objects, with distinct items.
		// Needed because setActive is just a set, not a bool combination. :(
		var distinctList = new List<GameObject>(inactiveWhenLocked);
		addDistinct(distinctList, inactiveWhenUnlocked);
		addDistinct(distinctList, inactiveWhenRepaired);
		allObjects = distinctList.ToArray();

		allObjectStates = new bool[allObjects.Length];
	}

	private void addDistinct(List<GameObject> _list, GameObject[] _array)
	{
		for (var i = 0; i < _array.Length; i++)
		{
			var obj = _array[i];
			if (!_list.Contains(obj))
				_list.Add(obj);
		}
	}

	public void setup(ChapterState _state)
	{
		// Start with all objects visible.
		for (var i = 0; i < allObjects.Length; i++)
			allObjectStates[i] = true;

		// Hide objects depending on the chapter state.
		switch (_state)
		{
			case ChapterState.Hidden:
			case ChapterState.Locked:
				setActive(inactiveWhenLocked, false);
				break;

			case ChapterState.Unlocked:
				setActive(inactiveWhenUnlocked, false);
				break;

			case ChapterState.Repaired:
				setActive(inactiveWhenRepaired, false);
				break;

			default:
				throw new ArgumentOutOfRangeException("_state");
		}

		// Apply all showthis/hidethis state changes.
		applyStates();
	}

	private void setActive(GameObject[] _objects, bool _active)
	{
		// This allows us to activate things in a group,
		// while conceptually performing all activations at the
		// same time to allow several groups to override each other.

		for (var i = 0; i < _objects.Length; i++)
		{
			// Every object passed in must be in allObjects, or the index is -1 and the write
			// throws.
			var index = System.Array.IndexOf(allObjects, _objects[i]);
			allObjectStates[index] = _active;
		}
	}

	private void applyStates()
	{
		for (var i = 0; i < allObjects.Length; i++)
			allObjects[i].SetActive(allObjectStates[i]);
	}
}
