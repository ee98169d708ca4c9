// Stands in for MahApps.Metro.Controls.ToggleSwitch (MahApps.Metro 1.x API): an on/off switch
// with a bool? IsChecked (ToggleButton.IsCheckedProperty) and an IsCheckedChanged event that is
// raised on every change of IsChecked, also when a binding changes it. Its look is in
// Themes/Generic.xaml.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace MahApps.Metro.Controls
{
    public class ToggleSwitch : ToggleButton
    {
        static ToggleSwitch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch), new FrameworkPropertyMetadata(typeof(ToggleSwitch)));
        }

        public event EventHandler IsCheckedChanged;

        // ToggleButton calls these from the change callback of IsChecked.
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnIndeterminate(RoutedEventArgs e)
        {
            base.OnIndeterminate(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
