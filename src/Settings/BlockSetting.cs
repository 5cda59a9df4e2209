/*
 * Converts a block layer to and from its saved form. The brush becomes a color string and the
 * block bits become a hex string. Reading it back rebuilds a square grid whose side comes from the
 * stored bit count.
 */
using System.Collections;
using JIconMaker.ViewModels;

namespace JIconMaker.Settings;

class BlockSetting : LayerSetting
{
    /// <summary>
    /// Holds hex text for a 4-byte big-endian bit count followed by the bits packed eight per byte;
    /// 256 bits give the header 00000100 and 64 more hex digits.
    /// </summary>
    public string Data { get; set; } = string.Empty;

    public static explicit operator BlockSetting(BlockLayer o)
        => new()
        {
            Name = o.LayerName,
            Color = B2S(o.Brush),
            Data = B2H(o.Blocks),
        };

    public static explicit operator BlockLayer(BlockSetting s)
    {
        var b = H2B(s.Data);
        var sqrt = Math.Sqrt(b.Length);

        // The grid is square, so the bit count must be a perfect square: 100 bits give BlockCount
        // 10, while 99 bits throw here.
        if (!double.IsInteger(sqrt))
        {
            throw new InvalidCastException("Block count is not integer.");
        }

        return new BlockLayer
        {
            Brush = S2B(s.Color),
            BlockCount = (int)sqrt,
            Blocks = b,
            LayerName = s.Name,
        };
    }

    private static string B2H(BitArray b)
    {
        var bits = b.Length;

        // Rounds up to whole bytes, so 10 bits take 2 bytes.
        byte[] bytes = new byte[(bits + 7) / 8];
        b.CopyTo(bytes, 0);

        byte[] bitsBytes = BitConverter.GetBytes(bits);
        // Reversing on little-endian machines keeps the header big-endian, which matches the read
        // in H2B.
        if (BitConverter.IsLittleEndian) Array.Reverse(bitsBytes);

        byte[] totalBytes = new byte[4 + bytes.Length];
        Array.Copy(bitsBytes, 0, totalBytes, 0, 4);
        Array.Copy(bytes, 0, totalBytes, 4, bytes.Length);

        return Convert.ToHexString(totalBytes);
    }

    private static BitArray H2B(string h)
    {
        // The input needs at least eight hex digits for the header; a trailing odd digit is
        // dropped by the integer division.
        byte[] bytes = new byte[h.Length / 2];

        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = Convert.ToByte(h.Substring(i * 2, 2), 16);
        }

        byte[] bitsBytes = new byte[4];
        Array.Copy(bytes, 0, bitsBytes, 0, 4);
        if (BitConverter.IsLittleEndian) Array.Reverse(bitsBytes);
        int length = BitConverter.ToInt32(bitsBytes, 0);

        var blockBytes = new byte[bytes.Length - 4];
        Array.Copy(bytes, 4, blockBytes, 0, blockBytes.Length);

        // Setting Length trims the padding bits of the last byte back to the stored count.
        return new BitArray(blockBytes) { Length = length };
    }
}
