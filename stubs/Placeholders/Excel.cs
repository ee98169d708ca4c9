// Stands in for Microsoft.Office.Interop.Excel (the Office primary interop assembly).
// Perceel only declares three fields of these types (MainWindow.xaml.cs:126-128) and never
// uses them, so the names are all that is needed.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application { }

    public interface Workbook { }

    public interface Worksheet { }
}
