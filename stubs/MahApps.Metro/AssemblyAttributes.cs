// Stands in for the assembly attributes of MahApps.Metro: the XAML namespace of its controls,
// and the place of the default control styles (Themes/Generic.xaml).
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
