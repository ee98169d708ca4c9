/*
 * Declares the Maatregelen class, whose only member is a parameterless constructor with an empty
 * body, so creating one sets no state.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using NGif;
using System.Drawing.Imaging;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Perceel
{
    class Maatregelen
    {
        public Maatregelen() 
        {
        }
    }
}
