using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The completed state of every achievement of an AchievementTable, one AchievementSave per entry
/// of table.achievements and in the same order, with the table's named achievements reachable by
/// name.
/// </summary>
public class AchievementProfile
{
	private readonly AchievementTable m_table;
	private readonly AchievementData[] m_data;

	public AchievementSave[] achievements { get; private set; }

	/// <summary>
	/// repairRobot1 to repairRobot8 of the table, indexed by robot chapter.
	/// </summary>
	public AchievementSave[] repairRobots { get; private set; }

	//////////
	/// <summary>
	/// Builds the saves for _table, taking back the completed state of _saved (as written by
	/// toJson) by achievement id, or by position for achievements without an id.
	/// </summary>
	public AchievementProfile(AchievementTable _table, JArray _saved, JsonSerializer _serializer)
	{
		m_table = _table;

		m_data = _table.achievements ?? new AchievementData[0];
		AchievementData[] table = m_data;
		AchievementSave[] saved = new AchievementSave[_saved != null ? _saved.Count : 0];
		for (int i = 0; i < saved.Length; i++)
		{
			try
			{
				saved[i] = _saved[i].ToObject<AchievementSave>(_serializer);
			}
			catch (JsonException)
			{
				saved[i] = null;
			}
		}

		achievements = new AchievementSave[table.Length];
		for (int i = 0; i < table.Length; i++)
		{
			string id = table[i] != null ? table[i].id : null;
			AchievementSave save = null;

			if (!string.IsNullOrEmpty(id))
				save = Array.Find(saved, s => s != null && s.id == id);
			else if (i < saved.Length && saved[i] != null && string.IsNullOrEmpty(saved[i].id))
				save = saved[i];

			achievements[i] = save ?? new AchievementSave(id);
		}

		repairRobots = new[]
		{
			get(_table.repairRobot1),
			get(_table.repairRobot2),
			get(_table.repairRobot3),
			get(_table.repairRobot4),
			get(_table.repairRobot5),
			get(_table.repairRobot6),
			get(_table.repairRobot7),
			get(_table.repairRobot8),
		};
	}

	//////////
	public JArray toJson(JsonSerializer _serializer)
	{
		return JArray.FromObject(achievements, _serializer);
	}

	//////////
	/// <summary>
	/// The save of one entry of the table. An entry the table's list does not hold (none set) gets a
	/// save of its own that is not kept.
	/// </summary>
	private AchievementSave get(AchievementData _data)
	{
		int index = _data != null ? Array.IndexOf(m_data, _data) : -1;
		return index != -1 ? achievements[index] : new AchievementSave(_data != null ? _data.id : null);
	}

	public AchievementSave collect1MemoryBar			{ get { return get(m_table.collect1MemoryBar); } }
	public AchievementSave collect1Key					{ get { return get(m_table.collect1Key); } }
	public AchievementSave wakeAnyBigMama				{ get { return get(m_table.wakeAnyBigMama); } }
	public AchievementSave collect8Keys					{ get { return get(m_table.collect8Keys); } }
	public AchievementSave unlockAllFaceblocks			{ get { return get(m_table.unlockAllFaceblocks); } }
	public AchievementSave unlockAllMayaPictures		{ get { return get(m_table.unlockAllMayaPictures); } }
	public AchievementSave collect120MemoryBlocks		{ get { return get(m_table.collect120MemoryBlocks); } }
	public AchievementSave collect40MemoryBars			{ get { return get(m_table.collect40MemoryBars); } }
	public AchievementSave completion100Percent			{ get { return get(m_table.completion100Percent); } }
	public AchievementSave useRewind25Times				{ get { return get(m_table.useRewind25Times); } }
	public AchievementSave unlockAllMusicTracks			{ get { return get(m_table.unlockAllMusicTracks); } }
	public AchievementSave watchTheCredits				{ get { return get(m_table.watchTheCredits); } }
	public AchievementSave constraintDontKillLastSlimeLevel5_4	{ get { return get(m_table.constraintDontKillLastSlimeLevel5_4); } }
	public AchievementSave constraintDontUseRewindLevel6_4		{ get { return get(m_table.constraintDontUseRewindLevel6_4); } }
	public AchievementSave constraintDontKillSlimesLevel6_5	{ get { return get(m_table.constraintDontKillSlimesLevel6_5); } }
	public AchievementSave constraintKillBigMamarinaLevelB_2	{ get { return get(m_table.constraintKillBigMamarinaLevelB_2); } }
}
