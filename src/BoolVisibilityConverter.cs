using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Perceel
{
    public class BoolVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// True shows the control, anything else collapses it. Values that cannot be parsed count
        /// as false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool Zichtbaar;
            bool.TryParse(System.Convert.ToString(value), out Zichtbaar);

            return Zichtbaar ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
