/*
 * Holds a texture's pixels for lookups with coordinates clamped to the edges.
 */
using UnityEngine;

internal class BitString
{
	public int len;
	public int val;
}

public class BitmapData
{
	Color[]		pixels;
	public int	height = 0;
	public int	width = 0;
	
	public BitmapData(Texture2D texture)
	{
		height = texture.height;
		width = texture.width;
		pixels = texture.GetPixels();
	}
	
	public Color getPixelColor(int x, int y)
	{
		if(x >= width) x = width - 1;
		if(y >= height) y = height - 1;
		if(x < 0) x = 0;
		if(y < 0) y = 0;
		// Unity's GetPixels stores rows bottom-up, so y 0 is the bottom row.
		return pixels[y * width + x];
	}
}
