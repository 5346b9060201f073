/*
 * Packs a Color32 into four bytes in r, g, b, a order and reads it back from any offset.
 */
using UnityEngine;

public static class BitConverterExt {
	public static byte[] GetBytes(Color32 c) {
		return new byte[]{c.r, c.g, c.b, c.a};
	}

	/// <summary>
	/// Reads bytes startIndex to startIndex+3, so the array must hold four bytes from that offset.
	/// </summary>
	public static Color32 ToColor(byte[] bytes, int startIndex) {
		Color32 c;
		c.r = bytes[startIndex+0];
		c.g = bytes[startIndex+1];
		c.b = bytes[startIndex+2];
		c.a = bytes[startIndex+3];
		return c;
	}
}
