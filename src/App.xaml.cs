/*
 * On startup, records the command-line arguments and swaps the app's accent for one loaded from
 * Dictionary1.xaml, keeping the detected base theme.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using MahApps.Metro;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        public string Arguments { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Arguments are joined with no separator, so "a b" becomes "ab"; with no arguments the
            // property stays null.
            foreach (var arg in e.Args)
            {
                Arguments += arg;
            }

            ThemeManager.AddAccent("Dictionary1",
                        new Uri("pack://application:,,,/Perceel;component/Dictionary1.xaml"));
            var theme = ThemeManager.DetectAppStyle(Current);
            // Item1 is the current base theme, so only the accent changes.
            ThemeManager.ChangeAppStyle(Current,
                                        ThemeManager.GetAccent("Dictionary1"),
                                        theme.Item1);

            base.OnStartup(e);
        }
    }
}
