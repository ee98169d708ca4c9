using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class TypeBoolConverter : IValueConverter
    {
        /// <summary>
        /// True when a type is chosen and it is not "geen"; a roof's overflow choice is shown only
        /// then.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ElementType Type = value as ElementType;

            return Type != null && Type.Omschrijving != null && !Type.Omschrijving.Equals("geen");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
