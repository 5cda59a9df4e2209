/*
 * Holds a square grid of on/off blocks as a flat row-major BitArray of BlockCount² bits, 10×10 by
 * default. Each change assigns a new BitArray to Blocks, since its setter compares references and
 * only notifies for a different instance.
 */
using System.Collections;
using System.Windows.Media;

namespace JIconMaker.ViewModels;

internal class BlockLayer : Layer
{
	public BlockLayer() : base(Colors.White)
	{
	}

	private int _blockCount = 10;
	public int BlockCount
	{
		get => _blockCount;
		set
		{
			if (_blockCount == value) return;
			var old = _blockCount;
			_blockCount = value;
			OnPropertyChanged();
			Blocks = RearrangeBlocks(old, _blockCount);
		}
	}

	private BitArray _blocks = new(100);
	public bool this[int index]
	{
		get => Blocks[index];
		set
		{
			if (Blocks[index] == value) return;
			Blocks[index] = value;
			// The copy gives a new reference so the Blocks setter notifies listeners of the edited
			// cell.
			Blocks = new BitArray(Blocks);
		}
	}

	public BitArray Blocks
	{
		get => _blocks;
		set
		{
			if (_blocks == value) return;
			_blocks = value;
			OnPropertyChanged();
		}
	}

	public void AdjustBlocks(string dir)
	{
		Blocks = AdjustBlocksInternal(dir);
	}

	private BitArray AdjustBlocksInternal(string dir)
	{
		// Diagonals chain a row and a column shift; two clockwise turns make a half turn and three
		// a counter-clockwise quarter turn.
		return dir switch
		{
			"↖" => Blocks.Move(BlockCount, "u").Move(BlockCount, "l"),
			"↑" => Blocks.Move(BlockCount, "u"),
			"↗" => Blocks.Move(BlockCount, "u").Move(BlockCount, "r"),
			"←" => Blocks.Move(BlockCount, "l"),
			"→" => Blocks.Move(BlockCount, "r"),
			"↙" => Blocks.Move(BlockCount, "d").Move(BlockCount, "l"),
			"↓" => Blocks.Move(BlockCount, "d"),
			"↘" => Blocks.Move(BlockCount, "d").Move(BlockCount, "r"),
			"↷" => Blocks.Rotate(BlockCount),
			"↻" => Blocks.Rotate(BlockCount).Rotate(BlockCount),
			"↶" => Blocks.Rotate(BlockCount).Rotate(BlockCount).Rotate(BlockCount),
			"⇋" => Blocks.Flip(BlockCount, false),
			"⇅" => Blocks.Flip(BlockCount, true),
			_ => throw new ArgumentOutOfRangeException(nameof(dir))
		};
	}

	private BitArray RearrangeBlocks(int old, int count)
	{
		var diff = count - old;
		if (diff == 0) return Blocks;
		// Growing keeps the old grid top-left with new cells clear, e.g. 10 to 12 copies 10×10
		// into 144 bits; shrinking keeps the top-left count×count cells and drops the rest.
		var neo = new BitArray(count * count);

		if (diff > 0)
		{
			for (int row = 0; row < old; row++)
			for (int column = 0; column < old; column++)
				if (Blocks[row * old + column]) neo[row * count + column] = true;
		}
		else
		{
			for (int row = 0; row < count; row++)
			for (int column = 0; column < count; column++)
				if (Blocks[row * old + column]) neo[row * count + column] = true;
		}
		return neo;
	}
}
