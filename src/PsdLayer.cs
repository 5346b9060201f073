/*
 * Serializable layer data: a texture, a material, a rect, an alpha flag and a tk2dIndex that
 * defaults to -1.
 */
using System;

using UnityEngine;

[System.Serializable]
public class PsdLayer : PsdElement
{
	public int tk2dIndex = -1;
	public Texture2D texture;
	public Material material;
	public Rect rect;
	public bool hasAlpha;
}
