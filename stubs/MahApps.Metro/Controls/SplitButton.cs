// Stands in for MahApps.Metro.Controls.SplitButton (MahApps.Metro 1.x): a button with a list to
// choose from; here a ComboBox with the ComboBox look.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class SplitButton : ComboBox
    {
    }
}
