using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class BoolInverseConverter : IValueConverter
    {
        /// <summary>
        /// Turns true into false and the other way round, in both directions. Values that cannot
        /// be parsed count as false and so become true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool Waarde;
            bool.TryParse(System.Convert.ToString(value), out Waarde);

            return !Waarde;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
