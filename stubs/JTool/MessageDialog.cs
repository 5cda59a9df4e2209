// Stand-in for the JTool library's message dialog: hands on to WPF's MessageBox.
using System.Windows;

namespace JTool;

public static class MessageDialog
{
    public static MessageBoxResult Show(string message, string title, Window owner, MessageBoxImage image,
        MessageBoxButton button = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.None)
        => MessageBox.Show(owner, message, title, button, image, defaultResult);
}
