// Stand-in for tk2dIndex (2D Toolkit): the editor asset that lists the project's sprite collections; loaded, never read, by the game.
using UnityEngine;

public class tk2dIndex : ScriptableObject
{
}
