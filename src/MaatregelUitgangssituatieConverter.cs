/*
 * Returns the first bound value as an invariant-culture number string, falling back to the second
 * when the first is blank. ConvertBack throws, so bindings through it are one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class MaatregelUitgangssituatieConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string Return = string.Empty;
            if (!string.IsNullOrWhiteSpace(values[0].ToString()))
            {
                Double Double;

                // Commas become dots before invariant parsing, so "2,5" yields "2.5"; text that
                // does not parse yields "0".
                Double.TryParse(values[0].ToString().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Double);

                Return = Double.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                Double Double;

                Double.TryParse(values[1].ToString().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Double);

                Return = Double.ToString(CultureInfo.InvariantCulture);
            }

            return Return;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
