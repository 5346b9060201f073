/*
 * Shared data for one quad: triangle indices, normals facing -z, and static scratch arrays. The
 * helpers fill and return the same static arrays, so each result is valid only until the next call
 * and should be assigned, for example to a Mesh property, right away.
 */
using UnityEngine;

public static class Quad {
	/// <summary>
	/// Two triangles, 0-1-2 and 2-1-3, cover a quad whose vertices are ordered top-left, top-right,
	/// bottom-left, bottom-right.
	/// </summary>
	public static readonly int[] triangles = new int[] { 0, 1, 2, 2, 1, 3 };

	public static readonly Vector3[] normals = new Vector3[] {
		new Vector3(0f, 0f, -1f),
		new Vector3(0f, 0f, -1f),
		new Vector3(0f, 0f, -1f),
		new Vector3(0f, 0f, -1f)
	};

	public static readonly Vector3[] tmpVertices = new Vector3[4];
	public static readonly Vector2[] tmpUvs = new Vector2[4];

	private static readonly Color32[] tmpColors = new Color32[4];

	public static Vector3[] vertices(Vector3 _v0, Vector3 _v1, Vector3 _v2, Vector3 _v3) {
		tmpVertices[0] = _v0;
		tmpVertices[1] = _v1;
		tmpVertices[2] = _v2;
		tmpVertices[3] = _v3;

		return tmpVertices;
	}

	public static Vector2[] uvs(Vector2 _uv0, Vector2 _uv1, Vector2 _uv2, Vector2 _uv3) {
		tmpUvs[0] = _uv0;
		tmpUvs[1] = _uv1;
		tmpUvs[2] = _uv2;
		tmpUvs[3] = _uv3;

		return tmpUvs;
	}

	public static Color32[] colors(Color32 _color) {
		tmpColors[0] = _color;
		tmpColors[1] = _color;
		tmpColors[2] = _color;
		tmpColors[3] = _color;

		return tmpColors;
	}
}
