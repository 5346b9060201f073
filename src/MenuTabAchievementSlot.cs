/*
 * Fills one achievement slot. The slot hides when it has no data; otherwise it shows the name, the
 * description and a locked or unlocked icon according to completion.
 */
using UnityEngine;

public class MenuTabAchievementSlot : BaseMonoBehaviour
{
	// Editor references:

	public Renderer icon;
	public UILabel label;
	public UILabel description;

	// Cached references:
	
	Material material;


	void Awake()
	{
		// Renderer.material returns a per-renderer instance, which OnDestroy releases.
		material = icon.material;
	}
	
	void OnDestroy()
	{
		MaterialUtility.destroy(ref material);
	}

	public void setup(AchievementData _data, AchievementSave _save)
	{
		gameObject.SetActive(_data != null);
		if(_data == null)
			return;
		
		if(!_save.completed)
		{
			icon.material.mainTexture = _data.iconLocked;
			label.text = _data.name;
			description.text = _data.description;
		}
		else
		{
			icon.material.mainTexture = _data.iconUnlocked;
			label.text = _data.name;
			description.text = _data.description;
		}

	}

}
