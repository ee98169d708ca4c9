using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class DoubleAddConverter : IMultiValueConverter
    {
        /// <summary>
        /// Adds up the areas of a group, shown with a point as separator. A comma is read as a
        /// decimal point and text that cannot be parsed counts as 0.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double Som = 0;
            foreach (object Waarde in values)
            {
                double Double;
                double.TryParse(System.Convert.ToString(Waarde).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Double);

                Som += Double;
            }
            return Som.ToString(CultureInfo.InvariantCulture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
