// Part of the stand-in for the JTool library's dialogs.
using System.Windows;
using System.Windows.Controls;

namespace JTool.Dialogs;

internal static class DialogFrame
{
    /// <summary>
    /// Puts the content above OK and Cancel. OK closes the dialog with true only when accept
    /// returns true; Cancel closes it with false.
    /// </summary>
    public static void Build(Window dialog, UIElement content, Func<bool> accept)
    {
        Button ok = new() { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
        ok.Click += (_, _) => { if (accept()) dialog.DialogResult = true; };
        Button cancel = new() { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
        StackPanel buttons = new()
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right,
            Children = { ok, cancel },
        };
        DockPanel.SetDock(buttons, Dock.Bottom);
        dialog.Content = new DockPanel { Margin = new Thickness(8), Children = { buttons, content } };
        dialog.SizeToContent = SizeToContent.WidthAndHeight;
        dialog.ResizeMode = ResizeMode.NoResize;
        dialog.ShowInTaskbar = false;
        dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
    }
}
