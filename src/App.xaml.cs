using System.Windows;

namespace JIconMaker;

public partial class App : Application
{
}
