// Stands in for System.Windows.Controls.DataVisualization.Charting (WPF Toolkit charting).
// Perceel only imports the namespace (Maatregelen.cs:11); a namespace exists once it holds a type.
namespace System.Windows.Controls.DataVisualization.Charting
{
    internal static class Plaatshouder { }
}
