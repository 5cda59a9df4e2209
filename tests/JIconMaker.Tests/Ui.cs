using System.IO;
using System.Reflection;
using System.Windows.Threading;
using JIconMaker.Uis;
using JIconMaker.ViewModels;

namespace JIconMaker.Tests;

/// <summary>
/// WPF objects belong to the thread that made them, and the resources come from the program's App,
/// of which a process holds one. So every test body runs on one STA thread that made the App.
/// </summary>
internal static class Ui
{
    private static readonly Dispatcher DISPATCHER = Start();

    private static Dispatcher Start()
    {
        Dispatcher? dispatcher = null;
        using ManualResetEventSlim ready = new();
        Thread thread = new(() =>
        {
            try
            {
                new App().InitializeComponent();
                dispatcher = Dispatcher.CurrentDispatcher;
            }
            finally { ready.Set(); }
            Dispatcher.Run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.Wait();
        return dispatcher ?? throw new InvalidOperationException("App did not start.");
    }

    public static void Run(Action test) => DISPATCHER.Invoke(test);

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "jiconmaker-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// The main window as the program starts it; its DataContext is the icon it edits.
    /// </summary>
    public static MainWindow Window(out Icon icon)
    {
        MainWindow window = new();
        icon = (Icon)window.DataContext;
        return window;
    }

    /// <summary>
    /// Runs one of MainWindow's ExportIcon, ExportBitmap or ExportVector, as its Export does.
    /// </summary>
    public static string[]? Export(MainWindow window, string method, string prefix)
        => (string[]?)typeof(MainWindow).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(window, [prefix]);
}
