/*
 * Treats a BitArray as a square grid stored row by row, with cell (row, column) at index row *
 * size + column, and returns transformed copies: wrapping one-cell shifts, clockwise quarter turns
 * and mirrors. ToSvgString turns the grid into a bool matrix, covers its set cells with
 * non-overlapping rectangles and emits one SVG rect per rectangle, scaled by the cell size.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
namespace System;

internal static class BitArrayExtension
{
	/// <summary>
	/// Here size is the row width, so "u" and "d" move whole rows of size bits while "l" and "r"
	/// move cells within each row, wrapping at the edges.
	/// </summary>
	public static Collections.BitArray Move([NotNull] this Collections.BitArray s, int size, [NotNull] string dir)
	{
		var n = new Collections.BitArray(s.Length);
		switch (dir)
		{
			case "u":
				for (int i = 0; i < n.Length - size; i++) n[i] = s[i + size];
				for (int j = 0; j < size; j++) n[n.Length - size + j] = s[j];
				break;
			case "d":
				for (int i = size - 1; i >= 0; i--) n[i] = s[n.Length - size + i];
				for (int j = n.Length - size - 1; j >= 0; j--) n[j + size] = s[j];
				break;
			case "l":
				int last = size - 1;
				for (int i = 0; i < n.Length; i++)
				{
					// The last cell of each row takes the row's first cell; with size 3, index 2
					// reads index 0.
					if (i % size == last) n[i] = s[i - last];
					else n[i] = s[i + 1];
				}
				break;
			case "r":
				for (int i = 0; i < n.Length; i++)
				{
					if (i % size == 0) n[i] = s[i + (size - 1)];
					else n[i] = s[i - 1];
				}
				break;
			default:
				throw new NotImplementedException();
		}
		return n;
	}

	public static Collections.BitArray Rotate([NotNull] this Collections.BitArray s, int size)
	{
		var n = new Collections.BitArray(s.Length);
		for (var i = 0; i < size; i++)
		for (var j = 0; j < size; j++)
			n[j * size + (size - 1 - i)] = s[i * size + j];
		return n;
	}

	public static Collections.BitArray Flip([NotNull] this Collections.BitArray s, int size, bool vertical)
	{
		var n = new Collections.BitArray(s.Length);
		// Both cells of a mirrored pair are written in one step, so only half the lines are
		// visited; rounding up includes the middle line of an odd size, which maps onto itself.
		var half = (int)Math.Ceiling(size / 2d);
		if (vertical)
			for (int x = 0; x < size; x++)
			for (int y = 0; y < half; y++)
			{
				n[x + size * y] = s[x + size * (size - y - 1)];
				n[x + size * (size - y - 1)] = s[x + size * y];
			}
		else
			for (int x = 0; x < size; x++)
			for (int y = 0; y < half; y++)
			{
				// Here x is the row and y the column, so each row is mirrored left to right.
				n[x * size + y] = s[(x + 1) * size - y - 1];
				n[(x + 1) * size - y - 1] = s[x * size + y];
			}
		return n;
	}

	public static string ToSvgString(this Collections.BitArray b, int count, double size, string color,
		string? @class = null)
	{
		var board = b.ToBoolArray(count);
		var rects = GetRectCover(board);
		return RectsToSvg(rects, color, size, @class);
	}

	public static bool[,] ToBoolArray(this Collections.BitArray bits, int size)
	{
		var board = new bool[size, size];
		for (var y = 0; y < size; y++)
		for (var x = 0; x < size; x++)
			board[y, x] = bits[y * size + x];
		return board;
	}

	private static List<Rect> GetRectCover(bool[,] board)
	{
		var h = board.GetLength(0);
		var w = board.GetLength(1);
		var used = new bool[h, w];
		var cover = new List<Rect>();
		while (true)
		{
			// Each pass keeps the largest rectangle of set, unused cells, with the first found
			// winning ties since equal areas are skipped; passes stop once no such cell remains.
			var maxArea = 0;
			var best = new Rect();
			for (var y = 0; y < h; y++)
			for (var x = 0; x < w; x++)
			{
				if (!board[y, x] || used[y, x]) continue;
				for (var endY = y; endY < h; endY++)
				for (var endX = x; endX < w; endX++)
				{
					var area = (endY - y + 1) * (endX - x + 1);
					if (area <= maxArea) continue;
					var valid = true;
					for (var iy = y; iy <= endY && valid; iy++)
					for (var ix = x; ix <= endX; ix++)
						if (!board[iy, ix] || used[iy, ix])
						{
							valid = false;
							break;
						}
					if (!valid) continue;
					maxArea = area;
					best = new Rect(x, y, endX - x + 1, endY - y + 1);
				}
			}
			// Example: a 2×3 board of all set cells yields Rect(0, 0, 3, 2) on the first pass and
			// stops on the second.
			if (maxArea == 0) break;
			cover.Add(best);
			for (var y0 = (int)best.Y; y0 < best.Y + best.Height; y0++)
			for (var x0 = (int)best.X; x0 < best.X + best.Width; x0++)
				used[y0, x0] = true;
		}
		for (var y = 0; y < h; y++)
		for (var x = 0; x < w; x++)
			if (board[y, x] && !IsCoveredBy(cover, y, x))
				cover.Add(new Rect(x, y, 1, 1));
		return cover;
	}

	private static bool IsCoveredBy(List<Rect> rects, int y, int x)
	{
		foreach (var r in rects)
			if (y >= r.Y && y < r.Y + r.Height && x >= r.X && x < r.X + r.Width)
				return true;
		return false;
	}

	private static string RectsToSvg(IEnumerable<Rect> rects, string color, double size, string? @class)
	{
		var sb = new Text.StringBuilder();
		foreach (var r in rects)
			sb.AppendLine(Globalization.CultureInfo.InvariantCulture,
				$"  <rect x=\"{r.X * size}\" y=\"{r.Y * size}\" width=\"{r.Width * size}\" height=\"{r.Height * size}\" fill=\"{color}\" class=\"{@class}\"/>");
		return sb.ToString();
	}
}
