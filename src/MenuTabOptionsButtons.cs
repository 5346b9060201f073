/*
 * Registers guiArea as this behaviour's button on Awake through initButton.
 */
using UnityEngine;

public class MenuTabOptionsButtons : BaseScreenButtonBehavior
{

public ScreenButton guiArea;


void Awake()
{
	initButton( guiArea );
}

}
