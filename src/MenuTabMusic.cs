/*
 * Gallery tab that lists music tracks one page at a time across a fixed set of slots. Awake
 * computes the page count and assigns each page an object from sketchPages. It also precomputes a
 * random position and angle offset for every slot on every page, so a page looks the same each
 * time it reappears. setPagesActive fills the slots from the profile's track states, applies those
 * offsets, swaps the sketch and shows the bandcamp button only on the last page.
 */
using UnityEngine;

public class MenuTabMusic : BaseMenuTab
{
	// Editor references:

	public MenuTabMusicSlot[] trackSlots;
	public GameObject[] sketchPages;
	public SimpleScreenButton bandcamp;
	
	// Public properties:

	public float slotPositionRandom = 10;
	[Angle] public float slotAngleRandom = DEG2RAD * 5;

	// State:

	GameObject[] sketchPageList;
	GameObject activeSketchPage;

	Vector2[] slotPositionOffsets;
	float[] slotAngleOffsets;

	Vector2[] slotInitialPositions;


protected override void Awake()
{
	int slotsPerPage = trackSlots.Length;

	// Example: 10 tracks and 4 slots give 3 pages, and the last page has 2 filled slots and 2
	// hidden.
	pageCount = Mathf.CeilToInt( (float)MetaGame.table.musicTracksForGallery.Length / slotsPerPage );

	sketchPageList = new GameObject[pageCount];
	// Sized pageCount times slotsPerPage, so hidden filler slots on the last page also have
	// offsets and firstTrack + iSlot stays in range.
	slotPositionOffsets = new Vector2[pageCount * slotsPerPage];
	slotAngleOffsets = new float[pageCount * slotsPerPage];
	
	// For each page:
	for(int iPage = 0; iPage < pageCount; iPage++)
	{
		sketchPageList[iPage] = sketchPages.Element();

		// For each slot:
		for(int iSlot = 0; iSlot < slotsPerPage; iSlot++)
		{
			slotPositionOffsets[iPage * slotsPerPage + iSlot] = new Vector2(
				UnityEngine.Random.Range(-slotPositionRandom, slotPositionRandom),
				UnityEngine.Random.Range(-slotPositionRandom, slotPositionRandom)
			);
			
			slotAngleOffsets[iPage * slotsPerPage + iSlot] = UnityEngine.Random.Range(-slotAngleRandom, slotAngleRandom);
		}
	}
	
	// For each slot:
	slotInitialPositions = new Vector2[slotsPerPage];
	for(int iSlot = 0; iSlot < slotsPerPage; iSlot++)
	{
		// The base positions are captured once, so each page's offset is added to the original
		// position instead of accumulating.
		slotInitialPositions[iSlot] = trackSlots[iSlot].transform.localPosition2d();
	}

	base.Awake();
}

protected override void setPagesActive(int _iPage, bool _active)
{
	base.setPagesActive(_iPage, _active);

	BtmLevelChapters.MusicTrack[] musicTracks = MetaGame.table.musicTracksForGallery;
	MusicTrackState[] musicTrackStates = BtmGameProfile.current.musicTracks;

	int trackCount = musicTracks.Length;

	int slotsPerPage = trackSlots.Length;

	int firstTrack = _iPage * slotsPerPage;
	for(int iSlot = 0; iSlot < slotsPerPage; iSlot++)
	{
		MenuTabMusicSlot slot = trackSlots[iSlot];

		// Real slot:
		if(firstTrack + iSlot < trackCount)
		{
			slot.setup(musicTracks[firstTrack + iSlot], musicTrackStates[firstTrack + iSlot]);
		}

		// Filling slot:
		else
		{
			slot.setup(null, MusicTrackState.Locked);
		}

		slot.transform.localPosition2d(slotInitialPositions[iSlot] + slotPositionOffsets[firstTrack + iSlot]);
		slot.transform.localAngle(slotAngleOffsets[firstTrack + iSlot]);
	}

	GameObject sketch = sketchPageList[_iPage];
	// Objects are toggled only when the sketch changes, since consecutive pages may share the same
	// sketch object.
	if(sketch != activeSketchPage)
	{
		if(activeSketchPage)
			activeSketchPage.SetActive(false);
		activeSketchPage = sketch;
		activeSketchPage.SetActive(true);
	}

	bandcamp.gameObject.SetActive(_iPage == pageCount - 1);
}

public override bool checkInput()
{
	foreach(MenuTabMusicSlot slot in trackSlots)
		if(slot.checkInput())
			return true;

	// True while the pointer is over any slot's play button or over the visible bandcamp button.
	if(bandcamp.gameObject.activeSelf && bandcamp.button.isMouseOver)
		return true;
	
	return false;
}

}
