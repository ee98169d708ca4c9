/*
 * A WPF multi-binding converter that yields Visible only when every bound value's text parses as
 * true, and Collapsed otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Perceel
{
    public class MultiBoolVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Shows the control only when every value is true. Values that cannot be parsed count as
        /// false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With an empty values array the loop never runs, so the result stays Visible.
            Visibility Zichtbaarheid = Visibility.Visible;
            foreach (object Waarde in values)
            {
                bool Zichtbaar;
                // A failed parse leaves Zichtbaar false, so null, "1" or "yes" collapse the
                // control; a boxed true becomes "True", which parses.
                bool.TryParse(System.Convert.ToString(Waarde), out Zichtbaar);

                if (!Zichtbaar)
                {
                    // The loop does not stop early, and no later value can undo the collapse.
                    Zichtbaarheid = Visibility.Collapsed;
                }
            }
            return Zichtbaarheid;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
