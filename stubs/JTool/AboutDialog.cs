// Stand-in for the JTool library's about dialog: the program's name, version and web address in a
// message box.
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JTool.Dialogs;

public static class AboutDialog
{
    /// <summary>
    /// Name and version come from the entry assembly. This stand-in shows no icon.
    /// </summary>
    public static void ShowDialog(Window owner, ImageSource? icon, string url)
    {
        AssemblyName? name = Assembly.GetEntryAssembly()?.GetName();
        MessageBox.Show(owner, $"{name?.Name} v{name?.Version}\n\n{url}", "About",
            MessageBoxButton.OK, MessageBoxImage.Information);
    }
}
