using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class BoolStringConverter : IValueConverter
    {
        /// <summary>
        /// Shows a switch as "aan" or "uit", the words of the "uit/aan" row. An empty value (null)
        /// shows nothing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string Return = string.Empty;
            if (value is bool)
            {
                Return = (bool)value ? "aan" : "uit";
            }
            return Return;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
