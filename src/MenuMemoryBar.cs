/*
 * Maps a visible property onto the game object's active flag to show or hide this menu element.
 */
using UnityEngine;

public class MenuMemoryBar : BaseMonoBehaviour {
    public bool visible {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }
}
