using System;
using UnityEngine;

/// <summary>
/// The feedbacks the game code names. FeedbackManager puts the banks of the scene here; a bank
/// nobody set is made empty, and its unset entries play nothing.
/// </summary>
public static class FeedbackBank
{
	/// <summary>
	/// Link particle materials, one per switch icon, in SwitchIconID order.
	/// </summary>
	[Serializable]
	public class SwitchLinkMaterialTable
	{
		public Material[] materials = new Material[0];

		//////////
		/// <summary>
		/// Null for an icon that has no material.
		/// </summary>
		public Material GetMaterial(BtmBlockSwitch.SwitchIconID _id)
		{
			int index = (int)_id;
			return index < materials.Length ? materials[index] : null;
		}
	}

	/// <summary>
	/// Blocks, switches and slimes.
	/// </summary>
	public class Block : ScriptableObject
	{
		public FeedbackOneshot switchOn;
		public FeedbackOneshot switchOff;
		public FeedbackOneshot switchGhostFull;
		public FeedbackOneshot switchGhostEmpty;
		public FeedbackLoop switchLink;
		public FeedbackOneshot switchLinkEnd;
		public SwitchLinkMaterialTable switchLinkMaterialTable = new SwitchLinkMaterialTable();

		public FeedbackOneshot slimeStartMove;
		public FeedbackOneshot slimeLand;
		public FeedbackOneshot slimeDeath;
		public FeedbackLoop slimeFall;
		public FeedbackLoop slimeElectrifying;
		public FeedbackLoop slimeFiring;

		public FeedbackOneshot canonShieldDisapear;
		public FeedbackOneshot blockGrabHint;
	}

	/// <summary>
	/// Menus and the level's interface, and the music that follows the profile's completion.
	/// </summary>
	public class Gui : ScriptableObject
	{
		[Serializable]
		public class NoteSequence
		{
			public FeedbackOneshot[] notes = new FeedbackOneshot[0];
			[NonSerialized] public int next = 0;
		}

		public FeedbackOneshot guiRetry;
		public FeedbackOneshot guiRewind;

		/// <summary>
		/// Each array is spread over the completion 0..1: with 4 entries, completion 0.5 picks the
		/// third.
		/// </summary>
		public AudioNodes[] backgroundMusicsByProgression = new AudioNodes[0];
		public FeedbackOneshot[] levelSelectedByProgression = new FeedbackOneshot[0];
		public NoteSequence[] noteSequencesByProgression = new NoteSequence[0];

		//////////
		public void helperPlayBackgroundMusicDependingProgression(float _completion)
		{
			if (backgroundMusicsByProgression.Length == 0)
				return;
			Manager.audio.MusicPlayer.PlayTrack(backgroundMusicsByProgression[progressionIndex(_completion, backgroundMusicsByProgression.Length)], false);
		}

		//////////
		public void helperPlayLevelSelectedDependingProgression(float _completion)
		{
			if (levelSelectedByProgression.Length == 0)
				return;
			Manager.feedback.play(levelSelectedByProgression[progressionIndex(_completion, levelSelectedByProgression.Length)]);
		}

		//////////
		/// <summary>
		/// Plays the next note of the sequence picked by the completion, going round.
		/// </summary>
		public void helperPlayNoteSequenceMusicDependingProgression(float _completion)
		{
			if (noteSequencesByProgression.Length == 0)
				return;
			NoteSequence sequence = noteSequencesByProgression[progressionIndex(_completion, noteSequencesByProgression.Length)];
			if (sequence.notes.Length == 0)
				return;
			sequence.next %= sequence.notes.Length;
			Manager.feedback.play(sequence.notes[sequence.next]);
			sequence.next++;
		}

		//////////
		private static int progressionIndex(float _completion, int _count)
		{
			return Mathf.Clamp(Mathf.FloorToInt(_completion * _count), 0, _count - 1);
		}
	}

	/// <summary>
	/// The robot.
	/// </summary>
	public class Psy : ScriptableObject
	{
		public FeedbackOneshot shieldShow;
	}

	private static Block s_block;
	private static Gui s_gui;
	private static Psy s_psy;

	//////////
	public static Block block
	{
		get
		{
			if (s_block == null)
				s_block = ScriptableObject.CreateInstance<Block>();
			return s_block;
		}
		set { s_block = value; }
	}

	//////////
	public static Gui gui
	{
		get
		{
			if (s_gui == null)
				s_gui = ScriptableObject.CreateInstance<Gui>();
			return s_gui;
		}
		set { s_gui = value; }
	}

	//////////
	public static Psy psy
	{
		get
		{
			if (s_psy == null)
				s_psy = ScriptableObject.CreateInstance<Psy>();
			return s_psy;
		}
		set { s_psy = value; }
	}
}
