using Newtonsoft.Json;

/// <summary>
/// What a profile (or the community saves) knows of one level: how far it went, and which of its
/// memory blocks were found. Chapter levels are matched to their level by id (the baked level's
/// name), community levels by their file name.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class LevelSave
{
	[JsonProperty] public string id;
	[JsonProperty] public LevelState state = LevelState.Locked;
	/// <summary>
	/// One flag per memory block slot; a block found once stays found.
	/// </summary>
	[JsonProperty] public bool[] memoryBlockUnlocks = new bool[MetaGame.memoryBlocksPerLevel];
	/// <summary>
	/// Set when all the level's memory blocks were held at its exit in the same run.
	/// </summary>
	[JsonProperty] public bool memoryBarUnlock;

	//////////
	public LevelSave()
	{
	}

	//////////
	public LevelSave(string _id)
	{
		id = _id;
	}

	//////////
	public bool isLocked
	{
		get { return state == LevelState.Locked; }
	}

	//////////
	/// <summary>
	/// Unlocked but never started.
	/// </summary>
	public bool isNew
	{
		get { return state == LevelState.Unlocked; }
	}

	//////////
	public bool exitReached
	{
		get { return state == LevelState.ExitReached; }
	}

	//////////
	public int memoryBlockCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < memoryBlockUnlocks.Length; i++)
			{
				if (memoryBlockUnlocks[i])
					count++;
			}
			return count;
		}
	}

	//////////
	public bool allMemoryBlocksFound
	{
		get { return memoryBlockCount == memoryBlockUnlocks.Length; }
	}

	//////////
	/// <summary>
	/// Makes sure a save read from a file has one flag per memory block slot.
	/// </summary>
	public void validate()
	{
		if (memoryBlockUnlocks == null)
			memoryBlockUnlocks = new bool[MetaGame.memoryBlocksPerLevel];
		else if (memoryBlockUnlocks.Length != MetaGame.memoryBlocksPerLevel)
			System.Array.Resize(ref memoryBlockUnlocks, MetaGame.memoryBlocksPerLevel);
	}

	//////////
	public void unlock()
	{
		if (state == LevelState.Locked)
			state = LevelState.Unlocked;
	}

	//////////
	/// <summary>
	/// A level started counts as played; a level whose exit was reached keeps that state.
	/// </summary>
	public void onStarted()
	{
		if (state != LevelState.ExitReached)
			state = LevelState.Played;
	}

	//////////
	/// <summary>
	/// Records the exit and, on a level whose goal is its memory blocks, the blocks the inventory
	/// holds at its end.
	/// </summary>
	public void onFinished(BtmAlimentaryStack _inventory, bool _withMemoryBlocks)
	{
		state = LevelState.ExitReached;

		if (!_withMemoryBlocks)
			return;

		for (int i = 0; i < memoryBlockUnlocks.Length; i++)
		{
			if (_inventory.GetMemoryBlock(i))
				memoryBlockUnlocks[i] = true;
		}

		if (_inventory.HasAllMemoryBlocks())
			memoryBarUnlock = true;
	}

	//////////
	/// <summary>
	/// Marks everything of the level as done (debug completion).
	/// </summary>
	public void complete()
	{
		state = LevelState.ExitReached;
		for (int i = 0; i < memoryBlockUnlocks.Length; i++)
			memoryBlockUnlocks[i] = true;
		memoryBarUnlock = true;
	}
}
