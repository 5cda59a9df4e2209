/*
 * Holds the saved form of an icon design: a format version, the writing program's version, the
 * layer list and export options. Implicit conversions move this data to and from the Icon view
 * model. Each layer is cast in turn, and the view model's separate checkbox flags are translated
 * to and from the setting's compact lists and flag enum.
 */
using JIconMaker.Settings.CompatibilityHelpers;
using JIconMaker.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Windows;

namespace JIconMaker.Settings;

internal class Setting
{
    /// <summary>
    /// New settings get the current format, 1.1; a deserialized file's own value replaces it.
    /// </summary>
    public Version Format { get; init; } = CURRENT;

    public Version? Software { get; init; }
        = Assembly.GetExecutingAssembly().GetName()?.Version;

    public LayerSetting[] Layers { get; set; } = [];
    public ExportSetting? Export { get; set; }

    public static Version CurrentFormat
    {
        get => CURRENT;
    }
    private static readonly Version CURRENT = new(1, 1);

    public static implicit operator Setting(Icon o)
    {
        Setting s = new()
        {
            Layers = [.. from x in o.Layers select (LayerSetting)x]
        };

        s.Export = new()
        {
            Mode = o.ExportMode,
            BitmapSize = o.BitmapSize,
            BitmapType = (o.ExportBmp? BitmapType.Bmp : 0)
                       | (o.ExportJpg? BitmapType.Jpg : 0)
                       | (o.ExportPng? BitmapType.Png : 0),
            IconBits = [.. from x in new[] { (4, o.Icon4Bit), (8, o.Icon8Bit), (24, o.Icon24Bit), (32, o.Icon32Bit) } where x.Item2 select x.Item1],
            IconSize = CollectIconSize(o),
            SeparatedIconFiles = o.SeparatedIconFiles,
            JpegQuality = o.JpegQuality,
            VectorSize = o.VectorSize
        };
        return s;
    }

    public static implicit operator Icon(Setting s)
    {
        // Without export options the icon falls back to bitmap mode, 256 pixel bitmap and vector
        // sizes, JPEG quality 75 and no sizes, depths or formats chosen; IsDirty starts cleared.
        return new()
        {
            Layers = [.. from x in s.Layers select (Layer)x],
            ExportMode = s.Export?.Mode ?? ExportType.Bitmap,
            SeparatedIconFiles = s.Export?.SeparatedIconFiles ?? false,
            Icon16 = s.Export?.IconSize.Contains(16) ?? false,
            Icon24 = s.Export?.IconSize.Contains(24) ?? false,
            Icon32 = s.Export?.IconSize.Contains(32) ?? false,
            Icon40 = s.Export?.IconSize.Contains(40) ?? false,
            Icon48 = s.Export?.IconSize.Contains(48) ?? false,
            Icon64 = s.Export?.IconSize.Contains(64) ?? false,
            Icon96 = s.Export?.IconSize.Contains(96) ?? false,
            Icon128 = s.Export?.IconSize.Contains(128) ?? false,
            Icon256 = s.Export?.IconSize.Contains(256) ?? false,
            Icon4Bit = s.Export?.IconBits?.Contains(4) ?? false,
            Icon8Bit = s.Export?.IconBits?.Contains(8) ?? false,
            Icon24Bit = s.Export?.IconBits?.Contains(24) ?? false,
            Icon32Bit = s.Export?.IconBits?.Contains(32) ?? false,
            ExportBmp = s.Export?.BitmapType.HasFlag(BitmapType.Bmp) ?? false,
            ExportJpg = s.Export?.BitmapType.HasFlag(BitmapType.Jpg) ?? false,
            ExportPng = s.Export?.BitmapType.HasFlag(BitmapType.Png) ?? false,
            BitmapSize = s.Export?.BitmapSize ?? 256,
            JpegQuality = s.Export?.JpegQuality ?? 75,
            VectorSize = s.Export?.VectorSize ?? 256,
            IsDirty = false
        };
    }

    /// <summary>
    /// Lists the checked icon sizes from 16 up to 256 in ascending order, empty when none is
    /// checked.
    /// </summary>
    internal static List<int> CollectIconSize(Icon o)
    {
        List<int> results = [];
        if (o.Icon16) results.Add(16);
        if (o.Icon24) results.Add(24);
        if (o.Icon32) results.Add(32);
        if (o.Icon40) results.Add(40);
        if (o.Icon48) results.Add(48);
        if (o.Icon64) results.Add(64);
        if (o.Icon96) results.Add(96);
        if (o.Icon128) results.Add(128);
        if (o.Icon256) results.Add(256);
        return results;
    }
}
