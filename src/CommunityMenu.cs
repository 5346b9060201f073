/*
 * Runs the community menu as a stack of pages: only the top page is shown, and the background is
 * visible while any page is on the stack. One instance can live in the main menu and one ingame,
 * and each registers itself in Manager. Manager.communityMenu prefers the main-menu instance, and
 * when either instance is destroyed it switches to the other. show hides the current top and
 * pushes the new page, back pops one page or closes the menu on the last one, and hide pops all
 * pages.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommunityMenu:BaseMonoBehaviour {
	public Transform	pagesRoot;
	public MenuPageCommunityError	pageError;
	public MenuPageCommunityMain	pageMain;
	public MenuPageCommunityWorkshop	pageWorkshop;
	public MenuPageCommunityEditor	pageEditor;
	public MenuPageCommunityNewLevel	pageCreate;
	public MenuPageCommunityPublish	pagePublish;
	public MenuPageCommunityDelete	pageDelete;
	public MenuPageCommunityEditLevel	pageEditLevel;
	public MenuPageCommunityEditActor	pageEditActor;
	public MenuPageCommunityValidation	pageValidation;

	public GameObject	background;

	public bool	isInMainMenu;

	readonly Stack<CommunityMenuPage> pageStack = new Stack<CommunityMenuPage>();

	public bool hasPage {
		get { return pageStack.Count > 0; }
	}

	protected void Awake() {
		// Every page starts inactive; a page becomes visible only when it is pushed through show.
		foreach(Transform child in pagesRoot)
			child.gameObject.SetActive(false);

		if(isInMainMenu)
		{
			Manager.communityMenuMainMenu = this;
			Manager.communityMenu = this;
			show(pageMain);
		} else
		{
			Manager.communityMenuIngame = this;
			// When both instances exist, the main-menu instance keeps priority as the current
			// menu.
			if(Manager.communityMenu == null) 
				Manager.communityMenu = this;
			background.SetActive(false);
		}
	}

	protected void OnDestroy() {
		if(isInMainMenu)
		{
			Manager.communityMenuMainMenu = null;
			Manager.communityMenu = Manager.communityMenuIngame;
		} else
		{
			Manager.communityMenuIngame = null;
			Manager.communityMenu = Manager.communityMenuMainMenu;
		}
	}

	public void show(CommunityMenuPage _page) {
		if(pageStack.Count > 0) {
			pageStack.Peek().hide();
		}

		pageStack.Push(_page);
		_page.show();

		background.SetActive(true);
	}

	public virtual void hide() {
		while(pageStack.Count > 0) {
			pageStack.Pop().hide();
		}

		background.SetActive(false);
	}

	public void back() {
		// With one page left, back closes the whole menu instead of leaving an empty stack with
		// the background still on.
		if(pageStack.Count > 1) {
			pageStack.Pop().hide();
			pageStack.Peek().show();
		} else {
			hide();
		}
	}

	public void edit(ActorBase _target) {
		show(pageEditActor);
		// setup runs after show, so the page is already active when it is filled in.
		pageEditActor.setup(_target);
	}

	public void showValidationErrors(string[] _errors) {
		pageValidation.setup(_errors);
		show(pageValidation);
	}

	public void hideIfIngame() {
		if(!isInMainMenu) hide();
	}
}
