/*
 * Holds the chapter list, the default, key and per-environment ambient tracklists, and the gallery
 * music, and answers lookups over the chapters. The cinematics array is not serialized: OnEnable
 * rebuilds it from chapters of type Cinematic. The intro, outro and credits properties read its
 * first three entries in chapter order.
 */
using System;
using UnityEngine;

public class BtmLevelChapters : BaseScriptableObject
{
    [System.Serializable]
    public class MusicTrack
    {
        public string name;
        public AudioNodes track;

        public override string ToString()
        {
            return "{0} - {1}".format(name, track ? track.name : "(None)");
        }
    }

    public MusicTracklist DefaultTracklist;
    public MusicTracklist LevelKeyTracklist;

    public MusicTracklist AmbiantTrackListMeca;
    public MusicTracklist AmbiantTrackListSlime;
    public MusicTracklist AmbiantTrackListWater;

    public BtmLevelChapter[] Chapters;

    [System.NonSerialized]
    public BtmLevelChapter[] cinematics;

    public int[] mayaUnlocks;

    public MusicTrack[] musicTracksForGallery;

    public int findChapterWithKeyIndex(BtmLevelChapter _chapter)
    {
        // Counts key chapters placed before the target: for chapters [key, plain, key, target] the
        // result is 2, whether or not the target itself has a key. Returns -1 when the target is
        // not listed.
        int keyIndex = 0;
        for (int i = 0; i < Chapters.Length; i++)
        {
            BtmLevelChapter c = Chapters[i];
            if (_chapter == c)
            {
                return keyIndex;
            }

            if (c.isGameWithKey) keyIndex++;
        }
        return -1;
    }

    public BtmLevelChapter findChapter(string _id)
    {
        return Chapters.Find(t => t.id == _id);
    }

    public BtmLevelChapter findChapter(BtmLevel _containingLevel)
    {
        // Chapters are matched by whether their baked level list contains the package of the
        // level's file.
        BakedLevel file = _containingLevel.file.package;
        return Chapters.Find(c => c.levelsBaked.Contains(file));
    }

    public int findChapterIndex(BtmLevel _containingLevel)
    {
        BakedLevel file = _containingLevel.file.package;
        return Chapters.FindIndex(c => c.levelsBaked.Contains(file));
    }

    public BtmLevelChapter introCinematic
    {
        get { return cinematics[0]; }
    }

    public BtmLevelChapter outroCinematic
    {
        get { return cinematics[1]; }
    }

    public BtmLevelChapter creditsCinematic
    {
        get { return cinematics[2]; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        cinematics = Chapters.FindAll(c => c.type == ChapterType.Cinematic);
    }
}
