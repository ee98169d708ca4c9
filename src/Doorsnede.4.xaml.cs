using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Perceel
{
    public partial class Doorsnede : MetroWindow, INotifyPropertyChanged
    {
    }
}
