// Stand-in for Perlin.SimplexNoise (noise plug-in): 2D simplex noise in [-1, 1], the same value for the same point on every run.
using System;

namespace Perlin
{
	public static class SimplexNoise
	{
		// Skew and unskew factors between the square grid and the triangle grid.
		private static readonly float F2 = 0.5f * ((float)Math.Sqrt(3.0) - 1f);
		private static readonly float G2 = (3f - (float)Math.Sqrt(3.0)) / 6f;

		private static readonly float[] s_gradX = { 1f, -1f, 1f, -1f, 1f, -1f, 0f, 0f };
		private static readonly float[] s_gradY = { 1f, 1f, -1f, -1f, 0f, 0f, 1f, -1f };

		private static readonly byte[] s_perm = buildPermutation();

		// A fixed shuffle of 0..255 (a small LCG drives a Fisher-Yates shuffle), doubled to skip wrapping.
		private static byte[] buildPermutation()
		{
			byte[] p = new byte[256];
			for (int i = 0; i < 256; i++)
			{
				p[i] = (byte)i;
			}
			uint state = 0x2545F491u;
			for (int i = 255; i > 0; i--)
			{
				state = state * 1664525u + 1013904223u;
				int j = (int)((state >> 8) % (uint)(i + 1));
				byte t = p[i];
				p[i] = p[j];
				p[j] = t;
			}
			byte[] perm = new byte[512];
			for (int i = 0; i < 512; i++)
			{
				perm[i] = p[i & 255];
			}
			return perm;
		}

		private static float corner(int _hash, float _x, float _y)
		{
			float t = 0.5f - _x * _x - _y * _y;
			if (t <= 0f)
			{
				return 0f;
			}
			int g = _hash & 7;
			t *= t;
			return t * t * (s_gradX[g] * _x + s_gradY[g] * _y);
		}

		public static float Generate(float x, float y)
		{
			float s = (x + y) * F2;
			int i = (int)Math.Floor(x + s);
			int j = (int)Math.Floor(y + s);
			float t = (i + j) * G2;
			float x0 = x - (i - t);
			float y0 = y - (j - t);

			// Which of the two triangles of the cell holds the point.
			int i1 = x0 > y0 ? 1 : 0;
			int j1 = 1 - i1;

			float x1 = x0 - i1 + G2;
			float y1 = y0 - j1 + G2;
			float x2 = x0 - 1f + 2f * G2;
			float y2 = y0 - 1f + 2f * G2;

			int ii = i & 255;
			int jj = j & 255;
			float n = corner(s_perm[ii + s_perm[jj]], x0, y0)
				+ corner(s_perm[ii + i1 + s_perm[jj + j1]], x1, y1)
				+ corner(s_perm[ii + 1 + s_perm[jj + 1]], x2, y2);

			// Scales the sum of the three corners to about [-1, 1].
			float result = 70f * n;
			return result < -1f ? -1f : (result > 1f ? 1f : result);
		}
	}
}
