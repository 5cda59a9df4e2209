/*
 * Holds export options as plain properties, with icon sizes and bit depths kept as lists of
 * values.
 */
using System.Collections.Generic;

namespace JIconMaker.Settings;

class ExportSetting
{
    public ExportType Mode { get; set; }
    public List<int> IconSize { get; set; } = [];
    public List<int> IconBits { get; set; } = [];
    public bool SeparatedIconFiles { get; set; }
    public BitmapType BitmapType { get; set; }
    public int BitmapSize { get; set; }
    public int JpegQuality { get; set; }
    public int VectorSize { get; set; }
}
