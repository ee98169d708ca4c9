using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class OmschrijvingConverter : IValueConverter
    {
        /// <summary>
        /// Shows the Omschrijving of a chosen type; no choice shows nothing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ElementType Type = value as ElementType;

            return Type != null ? Type.Omschrijving : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
