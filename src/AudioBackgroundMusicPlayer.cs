/*
 * Chooses and plays a level's background music and ambient loop through the global audio manager.
 * It keeps one playback handle for music and one for ambience, so starting a new track first stops
 * the previous one on that channel. PlayTracklist picks a tracklist from the chapter data and then
 * a loop by the tracklist's play mode. PlayAmbiantTracklist picks a tracklist from the level's
 * ground skin. Both call PlayTrack or PlayAmbiantTrack, which do nothing if the track is already
 * playing, unless the caller forces a restart.
 */
using UnityEngine;

public class AudioBackgroundMusicPlayer : MonoBehaviour {
	protected AudioSource[] audioSources = new AudioSource[2];
	protected int fadingTo = -1;
	protected int fadingFrom = -1;
	protected int playing = -1;


	protected float timeFade;
	protected float timeFadeElapsed;

	/// <summary>
	/// Handles returned by Manager.audio.play for the music and ambient channels; StopTrack and
	/// StopAmbiantTrack pass them by ref to Manager.audio.stop.
	/// </summary>
	private AudioManager.AudioNodesHandler lastPlayingTrackH = null;
	private AudioManager.AudioNodesHandler lastPlayingAmbiantTrackH = null;

	// ================================================================================
	void Awake() {
	    // The component starts disabled, so Unity sends it no per-frame callbacks; its public
	    // methods still work when called directly.
	    enabled =false ;
	}

	// ================================================================================
	public void PlayTracklist(BtmLevel _level) {
        // Without the main instance there is no gameplay table to pick from, so nothing plays.
        if(BtmMain.Instance == null)    return;
        var gameplayTable = BtmMain.Instance.GameplayTable;

        var chapters = gameplayTable.m_defaultChapters;
        var tracklist = chapters.DefaultTracklist;
        if(tracklist == null)           return;

        var curChapter = chapters.findChapter(_level);
        if(curChapter != null && curChapter.Tracklist != null)
            tracklist = curChapter.Tracklist;

        var levelInfo = BtmMain.Instance.getLevelInfo();
        // A bonus level inside a known chapter replaces the chapter's own tracklist with the
        // level-key tracklist.
        if(curChapter != null && levelInfo != null && levelInfo.isBonusLevel)
            tracklist = chapters.LevelKeyTracklist;
        
        // The default tracklist ignores play mode and uses the level's own music ID as a gallery
        // index, clamped to range; for example, ID 7 with 5 gallery tracks plays index 4, and a
        // negative ID plays index 0.
        if(tracklist == chapters.DefaultTracklist) {
            var trackId = Mathf.Clamp(_level.CustomBackgroundMusicID, 0, MetaGame.table.musicTracksForGallery.Length -1);
            PlayTrack(MetaGame.table.musicTracksForGallery[trackId].track, false);
            return;
        }
        
        switch(tracklist.playMode) {
            case MusicTracklist.PlayMode.SequentialLinkedToLevel:
                var trackListIndex = -1;
                if(levelInfo != null) trackListIndex = levelInfo.levelIndex;
                // With no level info, the index stays -1 and the tracklist just advances to its
                // next loop.
                if(trackListIndex < 0)  PlayTrack(tracklist.GetNextAudioLoop(), false);
                else                    PlayTrack(tracklist.GetAudioLoop(trackListIndex), false);
                break;
            case MusicTracklist.PlayMode.SequentialLinkedToLevelKey:
                var chapterIndex = -1;
                if(chapters != null && curChapter != null)
                    chapterIndex = chapters.findChapterWithKeyIndex(curChapter);
                if(chapterIndex < 0)    PlayTrack(tracklist.GetNextAudioLoop(), false);
                else                    PlayTrack(tracklist.GetAudioLoop(chapterIndex), false);
                break;
            case MusicTracklist.PlayMode.Sequential:
            default:
                PlayTrack(tracklist.GetNextAudioLoop(), false);
                break;
        }
	}

    // --------------------------------------------------------------------------------
    public void PlayTrack(AudioNodesBase _track, bool _stopIfAlreadyPlaying = false) {
        // By default an already-playing track is left running, so reloading the same level does
        // not restart its music.
        if(!_stopIfAlreadyPlaying && IsTrackPlaying(_track))    return;
        
        StopTrack();
        
        lastPlayingTrackH = Manager.audio.play(null, _track, false, null);

        // The track is unlocked in the profile only when a level is loaded and in Play mode.
        if(BtmMain.Instance && BtmMain.Instance.Level != null)
            if(BtmMain.Instance.Level.Mode == BtmLevel.LevelMode.Play)
                BtmGameProfile.current.unlockTrack(_track);
    }

	// ================================================================================
    public void PlayAmbiantTracklist(BtmLevel _level) {

        if(BtmMain.Instance == null)    return;
        var gameplayTable = BtmMain.Instance.GameplayTable;

        var chapters = gameplayTable.m_defaultChapters;
        MusicTracklist tracklist = null;
        // Only mechanic, slime and water grounds map to an ambient tracklist; mechanic sub-skins 1
        // and 2 both use slime, and any other ground or sub-skin leaves the tracklist null, so
        // nothing plays.
        switch(_level.GroundSkin) {
            case BtmBlockPalette.PaletteSlot.VoidMecanic:
                switch(_level.SubSkinID) {
                    case 0: tracklist = chapters.AmbiantTrackListMeca; break;
                    case 1: tracklist = chapters.AmbiantTrackListSlime; break;
                    case 2: tracklist = chapters.AmbiantTrackListSlime; break;
                }
                break;
            case BtmBlockPalette.PaletteSlot.VoidSlime: tracklist = chapters.AmbiantTrackListSlime; break;
            case BtmBlockPalette.PaletteSlot.VoidWater: tracklist = chapters.AmbiantTrackListWater; break;
        }
        
        if(tracklist == null)           return;

        var chapterIndex = chapters.findChapterIndex(_level);
        var levelInfo = BtmMain.Instance.getLevelInfo();
        AudioNodes currentTrack = null;
        if(chapterIndex > -1 && levelInfo != null)
        {
            // The tracklist remembers the chapter and level it last served. On a new level it
            // advances to the next loop. Re-entering the same level, for example chapter 2 level 5
            // twice, replays the last loop instead.
            if(tracklist.UserDataChapterId != chapterIndex || tracklist.UserDataLevelId != levelInfo.levelIndex) {
                tracklist.UserDataChapterId = chapterIndex;
                tracklist.UserDataLevelId = levelInfo.levelIndex;
                currentTrack = tracklist.GetNextAudioLoop() as AudioNodes;
            } else {
                currentTrack = tracklist.GetLastAudioLoop() as AudioNodes;
            }
        }
        else currentTrack = tracklist.GetNextAudioLoop() as AudioNodes;

        
        if(currentTrack != null) {
            // Sets the node's type to Sfx before playing; this changes the node object held by the
            // tracklist.
            currentTrack.type = AudioNodes.Type.Sfx;
            PlayAmbiantTrack(currentTrack, false);
        }
	}

    // --------------------------------------------------------------------------------
    public void PlayAmbiantTrack(AudioNodesBase _track, bool _stopIfAlreadyPlaying) {
        // The check asks the audio manager about the node itself, not the stored handle, so a
        // track playing on the music channel also counts.
        if(!_stopIfAlreadyPlaying && IsTrackPlaying(_track))    return;
        
        StopAmbiantTrack();
        lastPlayingAmbiantTrackH = Manager.audio.play(null, _track, false, null);
    }
    
    public void StopAmbiantTrack() {
        if(lastPlayingAmbiantTrackH != null)
            Manager.audio.stop(ref lastPlayingAmbiantTrackH, false);
    }

    // --------------------------------------------------------------------------------
    public bool IsTrackPlaying(AudioNodesBase _node) {
        return Manager.audio.isPlaying(_node);
    }

    // --------------------------------------------------------------------------------
    public void StopTrack() {
        if(lastPlayingTrackH != null)
            Manager.audio.stop(ref lastPlayingTrackH, false);
    }
}
