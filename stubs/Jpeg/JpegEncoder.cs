// Stand-in for Jpeg.JpegEncoder (JPEG encoder plug-in): encodes a Texture2D as JPEG through the NuGet package StbImageWriteSharp.
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

namespace Jpeg
{
	public class JpegEncoder
	{
		private readonly Texture2D m_texture;
		private readonly int m_quality;
		private byte[] m_bytes;

		// quality runs from 0 to 1, as the game's screenshot setting does.
		public JpegEncoder(Texture2D texture, float quality)
		{
			m_texture = texture;
			int q = (int)System.Math.Round(quality * 100f);
			m_quality = q < 1 ? 1 : (q > 100 ? 100 : q);
		}

		public void encode()
		{
			int width = m_texture.width;
			int height = m_texture.height;
			Color[] pixels = m_texture.GetPixels();
			byte[] rgb = new byte[width * height * 3];
			// Texture rows run bottom-up, JPEG rows top-down.
			for (int y = 0; y < height; y++)
			{
				int src = (height - 1 - y) * width;
				int dst = y * width * 3;
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[src + x];
					rgb[dst++] = toByte(c.r);
					rgb[dst++] = toByte(c.g);
					rgb[dst++] = toByte(c.b);
				}
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, m_quality);
				m_bytes = stream.ToArray();
			}
		}

		// The encoded file; encodes first if encode has not run yet.
		public byte[] GetBytes()
		{
			if (m_bytes == null)
			{
				encode();
			}
			return m_bytes;
		}

		private static byte toByte(float _value)
		{
			float v = _value * 255f + 0.5f;
			return (byte)(v < 0f ? 0f : (v > 255f ? 255f : v));
		}
	}
}
