using System;
using UnityEngine;

/// <summary>
/// An ordered list of music (or ambience) loops. The player asks for the next loop, a given one, or
/// the one it got last.
/// </summary>
public class MusicTracklist : ScriptableObject
{
	public enum PlayMode
	{
		/// <summary>Each request plays the next loop.</summary>
		Sequential,
		/// <summary>The level's index in its chapter picks the loop.</summary>
		SequentialLinkedToLevel,
		/// <summary>The chapter's index among the key chapters picks the loop.</summary>
		SequentialLinkedToLevelKey,
	}

	public PlayMode playMode = PlayMode.Sequential;
	public AudioNodesBase[] loops;

	/// <summary>
	/// The chapter and level the last loop was picked for; AudioBackgroundMusicPlayer keeps them
	/// here to replay the same ambience when the same level restarts.
	/// </summary>
	[NonSerialized] public int UserDataChapterId = -1;
	[NonSerialized] public int UserDataLevelId = -1;

	[NonSerialized] private int m_current = -1;

	//////////
	public AudioNodesBase GetNextAudioLoop()
	{
		if (loops == null || loops.Length == 0)
			return null;
		m_current = (m_current + 1) % loops.Length;
		return loops[m_current];
	}

	//////////
	/// <summary>
	/// Indices past the end wrap around.
	/// </summary>
	public AudioNodesBase GetAudioLoop(int _index)
	{
		if (loops == null || loops.Length == 0)
			return null;
		m_current = _index % loops.Length;
		return loops[m_current];
	}

	//////////
	/// <summary>
	/// The loop returned last; the next one if none was asked for yet.
	/// </summary>
	public AudioNodesBase GetLastAudioLoop()
	{
		if (m_current < 0)
			return GetNextAudioLoop();
		return loops[m_current];
	}
}
