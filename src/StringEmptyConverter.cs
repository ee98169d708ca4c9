using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class StringEmptyConverter : IMultiValueConverter
    {
        /// <summary>
        /// Shows values[0], the description of a simulation, when it is not blank; otherwise
        /// values[1], the name of the simulation.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string Toelichting = values[0] as string;

            return !string.IsNullOrWhiteSpace(Toelichting) ? Toelichting : System.Convert.ToString(values[1]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
