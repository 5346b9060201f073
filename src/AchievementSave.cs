using Newtonsoft.Json;

/// <summary>
/// Whether one achievement of the achievement table is completed; kept in the save, shared by all
/// profiles.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class AchievementSave
{
	/// <summary>
	/// The id of the achievement's AchievementData.
	/// </summary>
	[JsonProperty] public string id;
	[JsonProperty] public bool completed { get; private set; }

	//////////
	public AchievementSave()
	{
	}

	//////////
	public AchievementSave(string _id)
	{
		id = _id;
	}

	//////////
	/// <summary>
	/// Completes the achievement; the first time the save is written at once. The achievement
	/// manager hears of every call, with whether it was already completed, and shows the popup only
	/// for a new one.
	/// </summary>
	public void achieve()
	{
		bool alreadyCompleted = completed;
		completed = true;

		if (!alreadyCompleted)
			BtmGameSave.save();

		if (Manager.achievement != null)
			Manager.achievement.onAchievementUnlocked(this, alreadyCompleted);
	}
}
