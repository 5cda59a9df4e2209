/*
 * Lists the export modes and bitmap formats, combinable as bit flags.
 */
using System;

namespace JIconMaker;

enum ExportType
{
    None,
    Icon,
    Bitmap,
    Vector
}

[Flags]
enum BitmapType
{
    None = 0,
    Bmp = 1,
    Jpg = 2,
    Png = 4,
    Ico = 8
}
