/*
 * Holds a button, a simple screen button, two overlay dialog choices and a custom url string.
 */
using UnityEngine;

using ManagedSteam.BTM;

public class ButtonOpenSteamOverlay : BaseMonoBehaviour
{
	public UIButton button;
	public SimpleScreenButton simpleButton;

	public OverlayDialog page;
	public OverlayDialogToUser userPage;
	public string customUrl;
}
