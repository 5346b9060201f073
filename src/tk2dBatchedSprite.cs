/*
 * Serializable record of one batched sprite: sprite id, pixel-perfect flag, transform values and
 * tint.
 */
using UnityEngine;

[System.Serializable]
public class tk2dBatchedSprite
{
	public string name = string.Empty;
	public int spriteId;
	public bool alwaysPixelPerfect;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 position = Vector3.zero;
	public Vector3 localScale = Vector3.one;
	public Color color = Color.white;
}
