using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class UitvouwLabelConverter : IValueConverter
    {
        /// <summary>
        /// The fold sign in front of an element's measures: "-" while they are shown, "+" while
        /// they are folded away.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool Uitvouwen;
            bool.TryParse(System.Convert.ToString(value), out Uitvouwen);

            return Uitvouwen ? "-" : "+";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
