/*
 * Writes BtmMain's version number into the label at Start, or a fixed fallback text when no
 * BtmMain instance exists.
 */
using UnityEngine;

public class VersionNumberLabel : BaseMonoBehaviour {
    public UILabel LabelToLocalize = null;

    // Use this for initialization
    void Start () 
	{
		LabelToLocalize.text = (BtmMain.Instance ? BtmMain.Instance.versionInfo.versionNumber : "v 1.x.y");
    }
}
