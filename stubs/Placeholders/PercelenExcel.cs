// Stands in for the Percelen.Controls.Excel library. Perceel only imports its namespaces
// (MainWindow.xaml.cs:12-13); a namespace exists once it holds a type.
namespace Percelen.Controls.Excel
{
    internal static class Plaatshouder { }
}

namespace Percelen.Controls.Excel.IO
{
    internal static class Plaatshouder { }
}
