/*
 * Detail panel for a level, holding hint and details roots and a preview texture with a background
 * padded 8 by default. It also has loading and no-preview objects, title and description labels,
 * and a button set.
 */
using UnityEngine;

public class UILevelDetails : BaseMonoBehaviour
{
    public GameObject hint;
	public GameObject detailsRoot;

	public UITexture uiPreview;
	public UISprite uiPreviewBackground;
	public int uiPreviewBackgroundPadding = 8;
	public GameObject uiPreviewLoading;
	public GameObject uiPreviewNone;

	public UILabel uiTitle;
	public UILabel uiDescription;

	public UILevelDetailsButtons buttons;
}
