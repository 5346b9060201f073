// Stand-in for tk2dSpriteCollectionData (2D Toolkit): the sprites of one collection, found by sprite id (the array index).
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
}
